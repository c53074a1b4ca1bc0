namespace Config
{
    // One item of a Dynamic node's "formlist": the id the destination component gets and the name shown.
    public class FormListDataModel
    {
        public string id = string.Empty;
        public string name = string.Empty;
    }
}
