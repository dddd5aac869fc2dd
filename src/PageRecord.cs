/*
 * Holds one search result row as mutable fields. The constructor seeds the key, category and
 * owner, sets both dates to DateTime.MinValue and empties most text fields, leaving Location and
 * Contact null.
 */
using System;

internal class PageRecord
{
    public string Title { get; set; }
    public DateTime CreatedDate { get; set; }
    public DateTime ModifiedDate { get; set; }
    public string Key { get; set; }
    public string Category { get; set; }
    public string Owner { get; set; }
    public string Description { get; set; }
    public string Location { get; set; }
    public string Contact { get; set; }
    public string Status { get; set; }
    public string Reference { get; set; }
    public string Comment { get; set; }
    public string Summary { get; set; }
    public string Notes { get; set; }

    public PageRecord(string key, string category, string owner)
    {
        CreatedDate = DateTime.MinValue;
        ModifiedDate = DateTime.MinValue;
        Key = key;
        Category = category;
        Owner = owner;
        Description = "";
        Notes = "";
        Status = "";
        Reference = "";
        Comment = "";
        Summary = "";
        Title = "";
    }

    /// <summary>
    /// A record counts as valid unless Status and Reference are both empty: Status "" with
    /// Reference "R1" is valid, while both "" is not.
    /// </summary>
    public bool IsValid()
    {
        if (Status == "" && Reference.Length == 0)
        {
            return false;
        }
        return true;
    }
}
