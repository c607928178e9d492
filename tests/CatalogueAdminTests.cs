/*
 * Uses a signed-in Browser to test category and product upkeep end to end. The category tests
 * cover the tree and its edit, delete and move rules. The product tests cover saving, thumbnails,
 * the return page after saving, refused upload types, and the product list's filter, move, delete
 * and paging. Each test makes its own data under Unique names. Pictures on disk are checked by
 * passing their productpic names through Site.Pic to File.Exists.
 */
using System.Text.RegularExpressions;
using Xunit;
using static Sunlight.Tests.Catalogue;

namespace Sunlight.Tests;

[Collection("site")]
public class CatalogueAdminTests
{
    [Fact]
    public async Task AddedCategoriesShowInTheTree()
    {
        var admin = await Browser.Admin();
        string root = Unique("root"), sub = Unique("sub");
        int rootId = await AddCategory(admin, root);
        int subId = await AddCategory(admin, sub, rootId);
        var html = await admin.Get("categorylist.aspx");
        // The child must come after the root, with the arrow image and &nbsp; before its name.
        Assert.Matches(root + "</td>[\\s\\S]*<img src=\"pic/arrow.gif\" alt=\"\" />&nbsp;" + sub + "</td>", html);
        Assert.Contains("addeditcategory.aspx?id=" + subId, html);
    }

    [Fact]
    public async Task EditedCategoryIsSaved()
    {
        var admin = await Browser.Admin();
        string name = Unique("cat"), renamed = Unique("renamed");
        int id = await AddCategory(admin, name);
        // The post gives a new name, a description, sequence 7 and no parent. Each value is then
        // read back from the list and from the reopened form.
        await admin.Post("addeditcategory.aspx?id=" + id, "btnSubmit", new[] { ("txtName", renamed), ("txtDesc", "new words"), ("txtSeq", "7"), ("ddlParent", "0") });
        Assert.Equal(id, CategoryId(await admin.Get("categorylist.aspx"), renamed));
        var form = await admin.Get("addeditcategory.aspx?id=" + id);
        Assert.Contains("value=\"" + renamed + "\"", form);
        Assert.Contains("new words</textarea>", form);
        Assert.Contains("value=\"7\"", form);
    }

    [Fact]
    public async Task DeletedCategoryTakesItsProductsAndIcon()
    {
        var admin = await Browser.Admin();
        string name = Unique("doomed"), product = Unique("gone");
        int id = await AddCategory(admin, name, icon: Photo);
        // The icon's file name is read from the form's productpic link, so its file can be checked
        // before and after the delete.
        var icon = Regex.Match(await admin.Get("addeditcategory.aspx?id=" + id), "productpic/([^\"]+)\"").Groups[1].Value;
        Assert.True(File.Exists(Site.Pic(icon)));
        await AddProduct(admin, product, id);

        // The delete must take the category out of the list, remove its icon file and remove the
        // product added to it.
        var html = await admin.Post("categorylist.aspx", "btnDelete", new[] { ("chkcat", id.ToString()) });
        Assert.DoesNotContain(name, html);
        Assert.False(File.Exists(Site.Pic(icon)));
        Assert.Empty(ProductIds(await admin.Get("productlist.aspx?kw=" + product)));
    }

    [Fact]
    public async Task CategoryWithSubCategoriesIsNotDeleted()
    {
        var admin = await Browser.Admin();
        string root = Unique("parent");
        int id = await AddCategory(admin, root);
        await AddCategory(admin, Unique("child"), id);
        // A category that has a child must be refused with the alert and stay in the tree.
        var html = await admin.Post("categorylist.aspx", "btnDelete", new[] { ("chkcat", id.ToString()) });
        Assert.Contains("alert('You cannot delete this category since it still contains sub categories.')", html);
        Assert.Equal(id, CategoryId(await admin.Get("categorylist.aspx"), root));
    }

    [Fact]
    public async Task RefusedMoveChangesNothing()
    {
        var admin = await Browser.Admin();
        string parent = Unique("haschild"), target = Unique("target");
        int parentId = await AddCategory(admin, parent);
        await AddCategory(admin, Unique("kid"), parentId);
        int targetId = await AddCategory(admin, target);

        // A category with a child may not move under another one. The rename to "moved" in the
        // same post must not be kept either, since the old name must still give the old id.
        var html = await admin.Post("addeditcategory.aspx?id=" + parentId, "btnSubmit",
            new[] { ("txtName", "moved"), ("txtSeq", "1"), ("ddlParent", targetId.ToString()) });
        Assert.Contains("alert('You cannot move this category into specified parent category.')", html);
        var tree = await admin.Get("categorylist.aspx");
        Assert.Equal(parentId, CategoryId(tree, parent));
        // No &nbsp; before the name means it is still shown at the top level.
        Assert.DoesNotContain("&nbsp;" + parent, tree);

        // a category without children may go under a parent
        string leaf = Unique("leaf");
        int leafId = await AddCategory(admin, leaf);
        await admin.Post("addeditcategory.aspx?id=" + leafId, "btnSubmit", new[] { ("txtName", leaf), ("txtSeq", "1"), ("ddlParent", targetId.ToString()) });
        Assert.Contains("&nbsp;" + leaf, await admin.Get("categorylist.aspx"));
    }

    [Fact]
    public async Task ProductWithBigIconGetsA150PixelPngThumbnail()
    {
        var admin = await Browser.Admin();
        int cat = await AddCategory(admin, Unique("pics"));
        int id = await AddProduct(admin, Unique("photo"), cat, files: ("fileIconBig", "photo.png", Photo));
        var form = await admin.Get("addeditproduct.aspx?id=" + id);
        var big = Regex.Match(form, "id=\"imgIconBig\" src=\"productpic/([^\"]+)\"").Groups[1].Value;
        var small = Regex.Match(form, "id=\"imgIconSmall\" src=\"productpic/([^\"]+)\"").Groups[1].Value;
        Assert.Equal(Photo, File.ReadAllBytes(Site.Pic(big)));
        // The thumbnail is named s_ plus the big file's name plus .png, so a big abc.png gives
        // s_abc.png.png.
        Assert.Equal("s_" + big + ".png", small);
        var thumb = File.ReadAllBytes(Site.Pic(small));
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, thumb[..4]);
        // In a PNG, bytes 16 to 23 are the IHDR width and height as big-endian 32-bit numbers, so
        // this asserts a 150 by 150 image.
        Assert.Equal(new byte[] { 0, 0, 0, 150, 0, 0, 0, 150 }, thumb[16..24]);
    }

    [Fact]
    public async Task EditedProductIsSaved()
    {
        var admin = await Browser.Admin();
        int cat = await AddCategory(admin, Unique("edits"));
        string name = Unique("before");
        int id = await AddProduct(admin, name, cat, price: "5");
        await admin.Post("addeditproduct.aspx?id=" + id, "btnSubmit",
            new[] { ("txtName", name + " after"), ("txtPrice", "12.5"), ("txtSpecialPrice", "9"), ("ddlCats", cat.ToString()), ("txtHotness", "3") });
        var list = await admin.Get("productlist.aspx?kw=" + name);
        Assert.Contains(name + " after", list);
        Assert.Contains("12.50", list);
        var form = await admin.Get("addeditproduct.aspx?id=" + id);
        Assert.Contains("value=\"9.00\"", form);
        Assert.Contains("value=\"3\"", form);
    }

    [Fact]
    public async Task SavedProductGoesBackOnlyToAPageOfThisSite()
    {
        var admin = await Browser.Admin();
        int cat = await AddCategory(admin, Unique("back"));
        string name = Unique("return");
        int id = await AddProduct(admin, name, cat);
        var fields = new[] { ("txtName", name), ("txtPrice", "1"), ("ddlCats", cat.ToString()) };
        // The edit link on the details page must bring the admin back there after saving. It is
        // HTML-decoded first, because & appears as &amp; in an href.
        var edit = Regex.Match(await admin.Get("productdetails.aspx?prodid=" + id), "href=\"(addeditproduct\\.aspx[^\"]+)\"").Groups[1].Value;
        await admin.Post(System.Net.WebUtility.HtmlDecode(edit), "btnSubmit", fields);
        Assert.Equal("productdetails.aspx?prodid=" + id, admin.Url);
        // A returnurl that points to another site must be ignored, so the save ends on
        // productlist.aspx.
        await admin.Post("addeditproduct.aspx?id=" + id + "&returnurl=" + Uri.EscapeDataString("http://localhost:1/"), "btnSubmit", fields);
        Assert.Equal("productlist.aspx", admin.Url);
    }

    [Fact]
    public async Task UploadsTheServerWouldRunAreRefused()
    {
        var admin = await Browser.Admin();
        string name = Unique("script");
        var text = System.Text.Encoding.ASCII.GetBytes("plain text");
        // An .aspx icon here, and an .ashx specs file below, must be refused with the alert, and
        // neither the category nor the product may be created.
        var html = await admin.Post("addeditcategory.aspx", "btnSubmit", new[] { ("txtName", name), ("txtSeq", "1"), ("ddlParent", "0") }, ("fileIcon", "icon.aspx", text));
        Assert.Contains("alert('This type of file cannot be uploaded.')", html);
        Assert.DoesNotContain(name, await admin.Get("categorylist.aspx"));

        int cat = await AddCategory(admin, Unique("specs"));
        html = await admin.Post("addeditproduct.aspx", "btnSubmit", new[] { ("txtName", name), ("txtPrice", "1"), ("ddlCats", cat.ToString()) }, ("fileSpecs2", "specs.ashx", text));
        Assert.Contains("alert('This type of file cannot be uploaded.')", html);
        Assert.Empty(ProductIds(await admin.Get("productlist.aspx?catid=" + cat)));
    }

    [Fact]
    public async Task ProductListFiltersMovesAndDeletes()
    {
        var admin = await Browser.Admin();
        int from = await AddCategory(admin, Unique("from")), to = await AddCategory(admin, Unique("to"));
        string word = Unique("word");
        int a = await AddProduct(admin, word + " lamp", from, files: ("fileIconBig", "a.png", Photo));
        int b = await AddProduct(admin, word + " chair", from);

        // The ids are sorted because the list order is not what is checked.
        Assert.Equal(new[] { a, b }, ProductIds(await admin.Get("productlist.aspx?catid=" + from)).OrderBy(i => i));
        // Filtering by category and name must lead to a page that lists only the lamp.
        await admin.Post("productlist.aspx", "btnGo", new[] { ("ddlCats", from.ToString()), ("txtName", word + " lamp") });
        Assert.Equal(new[] { a }, ProductIds(await admin.Get(admin.Url)));

        await admin.Post("productlist.aspx?catid=" + from, "btnMove", new[] { ("chkprod", a.ToString()), ("chkprod", b.ToString()), ("ddlMoveToCats", to.ToString()) });
        Assert.Empty(ProductIds(await admin.Get("productlist.aspx?catid=" + from)));
        Assert.Equal(2, ProductIds(await admin.Get("productlist.aspx?catid=" + to)).Count);

        var form = await admin.Get("addeditproduct.aspx?id=" + a);
        // The product's picture files are gathered before the delete so their removal can be
        // checked; noicon.png must still exist afterwards.
        var files = Regex.Matches(form, "src=\"productpic/([^\"]+)\"").Select(m => Site.Pic(m.Groups[1].Value)).ToList();
        Assert.All(files, f => Assert.True(File.Exists(f)));
        await admin.Post("productlist.aspx?catid=" + to, "btnDelete", new[] { ("chkprod", a.ToString()), ("chkprod", b.ToString()) });
        Assert.Empty(ProductIds(await admin.Get("productlist.aspx?catid=" + to)));
        Assert.All(files, f => Assert.False(File.Exists(f)));
        Assert.True(File.Exists(Site.Pic("noicon.png")));
    }

    [Fact]
    public async Task ProductListPagesShowEachProductOnce()
    {
        var admin = await Browser.Admin();
        int cat = await AddCategory(admin, Unique("many"));
        // With 18 products per page, 20 products give a full first page and 2 on p=1, and no
        // product may show on both.
        for (int i = 0; i < 20; i++)
            await AddProduct(admin, Unique("item"), cat);
        var first = ProductIds(await admin.Get("productlist.aspx?catid=" + cat));
        var second = ProductIds(await admin.Get("productlist.aspx?catid=" + cat + "&p=1"));
        Assert.Equal(18, first.Count);
        Assert.Equal(2, second.Count);
        Assert.Empty(first.Intersect(second));
    }

    [Fact]
    public async Task ProductWithAnEmptyNameIsNotSaved()
    {
        var admin = await Browser.Admin();
        int cat = await AddCategory(admin, Unique("empty"));
        // An empty name must keep the admin on the form and save nothing.
        await admin.Post("addeditproduct.aspx", "btnSubmit", new[] { ("txtName", ""), ("txtPrice", "1"), ("ddlCats", cat.ToString()) });
        Assert.Equal("addeditproduct.aspx", admin.Url);
        Assert.Empty(ProductIds(await admin.Get("productlist.aspx?catid=" + cat)));
    }
}
