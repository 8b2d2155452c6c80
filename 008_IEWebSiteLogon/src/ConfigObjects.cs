using System.Collections.Generic;
using System.Runtime.Serialization;

namespace IEWebSiteLogon
{
    /// <summary>
    /// The site list of config.json.
    /// </summary>
    [DataContract]
    public class ConfigRootObject
    {
        [DataMember] public List<WebsiteObject> WebsiteList { get; set; }
    }

    /// <summary>
    /// A site: its domain, a pattern of its login page's URL, and where its login fields are.
    /// </summary>
    [DataContract]
    public class WebsiteObject
    {
        [DataMember] public string Domain { get; set; }
        [DataMember] public string URL { get; set; }
        [DataMember] public FieldObject Username { get; set; }
        [DataMember] public FieldObject Password { get; set; }
        [DataMember] public FieldObject Submit { get; set; }
    }

    /// <summary>
    /// A field found by Type ("ID", "Name" or "Tag") and Content.
    /// </summary>
    [DataContract]
    public class FieldObject
    {
        [DataMember] public string Type { get; set; }
        [DataMember] public ContentObject Content { get; set; }
    }

    /// <summary>
    /// The id, name or tag; for a name or tag, Index picks one of the elements.
    /// </summary>
    [DataContract]
    public class ContentObject
    {
        [DataMember] public string Value { get; set; }
        [DataMember] public int Index { get; set; }
    }
}
