/*
 * Holds a list view's icon and two separate lists: IconModel entries built by AddComponent, and
 * scene-graph components stored by AddComponentSceneGraph. Nothing links an entry in one list to
 * an entry in the other, so their counts and orders can differ.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class ListViewModel : BaseModel
{
    private List<IconModel> _components = new List<IconModel>(0);
    /// <summary>
    /// Scene-graph components are stored as passed in. The setter replaces the whole list, and
    /// later adds go into the replacement.
    /// </summary>
    private List<syvelin.Eden.SceneGraph.Base> _componentsSceneGraph = new List<syvelin.Eden.SceneGraph.Base>(0);
    private IconModel _icon;

    public ListViewModel(IconModel icon)
    {
        _icon = icon;
    }

    public IconModel Icon
    {
        get
        {
            return _icon;
        }
    }

    public List<IconModel> Components
    {
        get
        {
            return _components;
        }
        set
        {
            _components = value;
        }
    }

    public List<syvelin.Eden.SceneGraph.Base> componentsSceneGraph
    {
        get
        {
            return _componentsSceneGraph;
        }
        set
        {
            _componentsSceneGraph = value;
        }
    }

    public void AddComponentSceneGraph(syvelin.Eden.SceneGraph.Base baseComponent)
    {
        this._componentsSceneGraph.Add(baseComponent);
    }

    /// <summary>
    /// Builds the entry the same way as KeyPadModel.AddKey: normal look, then selected look, then
    /// text and switch flags go to IconModel.Init. The new entry is appended after all existing
    /// ones, and the switch flags default to false.
    /// </summary>
    public void AddComponent(Texture2D icon, Vector3 iconSize, Vector3 iconOffset, Color32 iconColor, Texture2D iconSelected, Vector3 iconSelectedSize, Vector3 iconSelectedOffset, Color32 iconSelectedColor, String text, Boolean isSwitch = false, Boolean switchValue = false)
    {
        IconModel component = new IconModel();
        component.Init
        (
            icon,
            iconSize,
            iconOffset,
            iconColor,

            iconSelected,
            iconSelectedSize,
            iconSelectedOffset,
            iconSelectedColor,

            text,
            isSwitch,
            switchValue
        );
        _components.Add(component);
    }
}
