using System;
using System.Collections.Generic;

/// <summary>
/// Pairs a device's unique device name with the folder items returned for one browse.
/// </summary>
internal class UPnPBrowseModel
{
    #region Private members
    private List<UPnPFolderItem> _folderData;
    private string _udn = string.Empty;
    #endregion

    #region Constructor
    /// <summary>
    /// Initializes a new instance of the <see cref="UPnPBrowseModel"/> class.
    /// </summary>
    /// <param name="udn">Unique device name</param>
    /// <param name="folderData">Folder data.</param>
    public UPnPBrowseModel(string udn, List<UPnPFolderItem> folderData)
    {
        //Set members
        _udn = udn;
        // The list is kept by reference, so later changes the caller makes to it show through
        // FolderData.
        _folderData = folderData;
    }
    #endregion

    #region Properties
    /// <summary>
    /// Gets the UDN.
    /// </summary>
    /// <value>The UDN.</value>
    public string Udn
    {
        get { return _udn; }
    }

    /// <summary>
    /// Gets or sets the folder data.
    /// </summary>
    /// <value>The folder data.</value>
    public List<UPnPFolderItem> FolderData
    {
        get { return _folderData; }
        set { _folderData = value; }
    }
    #endregion

    /// <summary>
    /// String representing UPnPBrowseModel
    /// </summary>
    public override string ToString()
    {
        return string.Empty;
    }
}
