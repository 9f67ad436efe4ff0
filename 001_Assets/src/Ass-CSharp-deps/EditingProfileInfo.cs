/*
 * Profile fields a user can edit, plus the country and title lists to choose from.
 */
using System;
using System.Xml.Serialization;

[Serializable]
public class EditingProfile
{
    public string UserName;

    public string Title;

    public string RealName;

    public string Gender;

    public int Country;

    public string City;

    public string Interests;

    public string About;

    /// <summary>
    /// Each entry is read from an element named Countries inside an AllCountries wrapper.
    /// </summary>
    [XmlArrayItemAttribute("Countries")]
    public Country[] AllCountries;

    [XmlArrayItemAttribute("Title")]
    public string[] AllTitles;
}
