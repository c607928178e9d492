/*
 * Builds categories and products by posting the admin forms, then reads their ids back out of the
 * pages' HTML with regular expressions. Names made with Unique let each test find only its own
 * rows among the shared data.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace Sunlight.Tests;

/// <summary>Builds test data through the admin pages, as an admin would.</summary>
public static class Catalogue
{
    public static readonly byte[] Photo = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "data/photo.png"));

    /// <summary>
    /// Appends the first 8 hex digits of a new GUID, so "root" becomes something like
    /// "root3f2a9c1b".
    /// </summary>
    public static string Unique(string word) => word + Guid.NewGuid().ToString("N")[..8];

    public static async Task<int> AddCategory(Browser admin, string name, int parent = 0, byte[] icon = null, string description = "")
    {
        var html = await admin.Post("addeditcategory.aspx", "btnSubmit",
            new[] { ("txtName", name), ("txtDesc", description), ("txtSeq", "1"), ("ddlParent", parent.ToString()) },
            ("fileIcon", icon == null ? "" : "icon.png", icon));
        // A successful save ends on the category list, and that page's HTML is then searched for
        // the new id.
        Assert.Equal("categorylist.aspx", admin.Url);
        return CategoryId(html, name);
    }

    /// <summary>
    /// The id is the checkbox value in the row whose text cell holds the name, after an optional
    /// icon; the name is put into the pattern unescaped.
    /// </summary>
    public static int CategoryId(string categoryList, string name) =>
        int.Parse(Regex.Match(categoryList, "value=\"(\\d+)\" /></td>\\s*<td>(<img[^>]*>&nbsp;)?" + name + "</td>").Groups[1].Value);

    public static async Task<int> AddProduct(Browser admin, string name, int category, string price = "10", string specialPrice = "",
        int hotness = 0, bool onSpecial = false, string description = "", params (string Field, string Name, byte[] Data)[] files)
    {
        var fields = new List<(string, string)> { ("txtName", name), ("txtDesc", description), ("txtAdminComment", "note " + name),
            ("txtPrice", price), ("txtSpecialPrice", specialPrice), ("ddlCats", category.ToString()), ("txtHotness", hotness.ToString()),
            ("txtDesc1", "specs one"), ("txtDesc2", "specs two") };
        if (onSpecial) fields.Add(("chkOnSpecial", "on"));
        // A big icon upload also ticks chkAutoThumbnail.
        if (files.Any(f => f.Field == "fileIconBig")) fields.Add(("chkAutoThumbnail", "on"));
        await admin.Post("addeditproduct.aspx", "btnSubmit", fields, files);
        Assert.StartsWith("productlist.aspx", admin.Url);
        // Single fails unless the keyword search finds exactly one product.
        return ProductIds(await admin.Get("productlist.aspx?kw=" + name)).Single();
    }

    /// <summary>
    /// Each match fills only one of the two groups, so joining them gives the id; Distinct drops a
    /// product that is found both ways.
    /// </summary>
    public static List<int> ProductIds(string html) =>
        Regex.Matches(html, "name=\"chkprod\" value=\"(\\d+)\"|productdetails\\.aspx\\?prodid=(\\d+)")
            .Select(m => int.Parse(m.Groups[1].Value + m.Groups[2].Value)).Distinct().ToList();
}
