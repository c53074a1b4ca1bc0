namespace Config
{
    // One item of a Dynamic node's "stringlist": the id the node's destination gets and the name shown.
    public class StringListDataModel
    {
        public string id = string.Empty;
        public string name = string.Empty;
    }
}
