/*
 * Checks the public pages as a visitor without sign-in sees them: hot products on the home page,
 * category listings with subcategories, paging and price sorting, keyword search, the newest list,
 * product details, the shopping list and the static pages. Each test first creates its own
 * categories and products as admin, then reads a fresh visitor's HTML, taking product ids from
 * `ProductIds` and prices from `Prices`. Most checks compare exact markup fragments, so a change
 * to a page's HTML will fail them.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using Xunit;
using static Sunlight.Tests.Catalogue;

namespace Sunlight.Tests;

[Collection("site")]
public class PublicPagesTests
{
    /// <summary>
    /// Collects every `$` amount with exactly two decimals that follows a `&lt;br /&gt;`, in page
    /// order. Parsing with the invariant culture keeps the dot as the decimal point whatever the
    /// machine's locale.
    /// </summary>
    static List<double> Prices(string html) =>
        Regex.Matches(html, "<br />\\s*\\$(\\d+\\.\\d\\d)").Select(m => double.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture)).ToList();

    [Fact]
    public async Task HomePageShowsTheHotProductsHottestFirst()
    {
        var admin = await Browser.Admin();
        int cat = await AddCategory(admin, Unique("hot"));
        int warm = await AddProduct(admin, Unique("warm"), cat, price: "20", specialPrice: "15", hotness: 2, onSpecial: true);
        int hottest = await AddProduct(admin, Unique("hottest"), cat, hotness: 9, onSpecial: true);
        // `plain` has the highest hotness but is not on special, and the checks below show it is
        // left out.
        int plain = await AddProduct(admin, Unique("plain"), cat, hotness: 50);

        var html = await new Browser().Get("default.aspx");
        var ids = ProductIds(html);
        // `IndexOf` gives -1 for a missing id, so this holds only when `hottest` is listed and
        // comes before a listed `warm`.
        Assert.True(ids.IndexOf(hottest) >= 0 && ids.IndexOf(hottest) < ids.IndexOf(warm));
        Assert.DoesNotContain(plain, ids);
        // A special price shows the regular price struck through and the special one in red.
        Assert.Contains("<strike>$20.00</strike>&nbsp;<span style=\"color: red;\">$15.00</span>", html);
        // The first `hotproduct` block must link to the hottest product.
        Assert.Matches("class=\"hotproduct\">\\s*<a href=\"productdetails.aspx\\?prodid=" + hottest, html);
    }

    [Fact]
    public async Task RootCategoryPageIncludesItsSubCategoriesProducts()
    {
        var admin = await Browser.Admin();
        string rootName = Unique("root");
        int root = await AddCategory(admin, rootName, description: "All about roots");
        int sub = await AddCategory(admin, Unique("sub"), root);
        int own = await AddProduct(admin, Unique("own"), root), child = await AddProduct(admin, Unique("child"), sub);

        var html = await new Browser().Get("products.aspx?catid=" + root);
        // The ids are sorted because only membership is tested here. The root page lists its own
        // product and its subcategory's.
        Assert.Equal(new[] { own, child }, ProductIds(html).OrderBy(i => i));
        Assert.Contains("All about roots<br /><br />2 product(s) in this category.", html);
        // The selected menu entry counts the subcategory's product too, giving (2).
        Assert.Contains("<li class=\"selected\"><a href=\"products.aspx?catid=" + root + "\"><b>" + rootName + "(2)</b></a></li>", html);
        // A new category with no products gets the empty-category message.
        Assert.Contains("There is currently no product in this category.", await new Browser().Get("products.aspx?catid=" + await AddCategory(admin, Unique("bare"))));
    }

    [Fact]
    public async Task CategoryPagesDoNotRepeatAndSortByPrice()
    {
        var admin = await Browser.Admin();
        int cat = await AddCategory(admin, Unique("paged"));
        for (int i = 0; i < 20; i++)
            await AddProduct(admin, Unique("p"), cat, price: ((i * 7) % 20 + 1).ToString());
        var visitor = new Browser();
        var first = ProductIds(await visitor.Get("products.aspx?catid=" + cat));
        var second = ProductIds(await visitor.Get("products.aspx?catid=" + cat + "&p=1"));
        // Twenty products split into 18 on the first page and 2 on the second, and no product
        // appears on both.
        Assert.Equal(18, first.Count);
        Assert.Equal(2, second.Count);
        Assert.Empty(first.Intersect(second));

        var prices = Prices(await visitor.Get("products.aspx?catid=" + cat + "&sort=price"))
            .Concat(Prices(await visitor.Get("products.aspx?catid=" + cat + "&sort=price&p=1"))).ToList();
        // The two sorted pages together read 1 to 20 in order, so the sort runs across pages
        // rather than within each page.
        Assert.Equal(Enumerable.Range(1, 20).Select(i => (double)i), prices);
    }

    [Fact]
    public async Task SearchNeedsEveryWord()
    {
        var admin = await Browser.Admin();
        int cat = await AddCategory(admin, Unique("search"));
        string word = Unique("word");
        int lamp = await AddProduct(admin, word + " lamp", cat);
        // The search word "lamp" is only in this product's description, not its name.
        int chair = await AddProduct(admin, word + " chair", cat, description: "goes with the lamp");
        await AddProduct(admin, word + " table", cat);

        var html = await new Browser().Get("products.aspx?kw=" + Uri.EscapeDataString(word + " lamp"));
        Assert.Contains("Search returned 2 product(s).", html);
        // `table` lacks "lamp", while `chair` has it only in its description. So every word must
        // appear, either in the name or in the description.
        Assert.Equal(new[] { lamp, chair }, ProductIds(html).OrderBy(i => i));
    }

    [Fact]
    public async Task WithNeitherCategoryNorWordsTheNewestProductsShow()
    {
        var admin = await Browser.Admin();
        int newest = await AddProduct(admin, Unique("newest"), await AddCategory(admin, Unique("new")));
        var html = await new Browser().Get("products.aspx");
        Assert.Contains("Here is a list of our newly added products.", html);
        // The newest product comes first in the list.
        Assert.Equal(newest, ProductIds(html).First());
    }

    [Fact]
    public async Task ProductDetailsFollowThePriceAndSpecsRules()
    {
        var admin = await Browser.Admin();
        int cat = await AddCategory(admin, Unique("details"));
        int special = await AddProduct(admin, Unique("special"), cat, price: "20", specialPrice: "15", description: "line one\nline two",
            files: new[] { ("fileSpecs1", "drawing.png", Photo), ("fileSpecs2", "manual.pdf", new byte[] { 1, 2, 3 }) });
        int above = await AddProduct(admin, Unique("above"), cat, price: "20", specialPrice: "25");
        int free = await AddProduct(admin, Unique("free"), cat, price: "0");

        var visitor = new Browser();
        var html = await visitor.Get("productdetails.aspx?prodid=" + special);
        Assert.Contains("<strike>$20.00</strike>&nbsp;<span style=\"color: red;\">$15.00</span>", html);
        // Line breaks in the description become `<br />`.
        Assert.Contains("line one<br />line two", html);
        Assert.Matches("<img src=\"productpic/[^\"]+\\.png\" alt=\"\" style=\"max-width: 100%;\" />", html);
        // The PNG spec is shown as an image and the PDF one as a download link.
        Assert.Matches("<a target=\"_blank\" href=\"productpic/[^\"]+\\.pdf\">Click to download specs two</a>", html);
        Assert.Contains("href=\"products.aspx?catid=" + cat + "\"", html);
        // A visitor sees neither the admin edit link nor the note text, while the admin sees both
        // below.
        Assert.DoesNotContain("lnkAdminEdit", html);
        Assert.DoesNotContain("note ", html);

        html = await visitor.Get("productdetails.aspx?prodid=" + above);
        // When the special price is above the regular one, only the regular price shows, with no
        // strike.
        Assert.Contains("<p class=\"price\">$20.00</p>", html);
        // A price of 0 shows "Contact for pricing".
        Assert.Contains("<p class=\"price\">Contact for pricing</p>", await visitor.Get("productdetails.aspx?prodid=" + free));

        html = await admin.Get("productdetails.aspx?prodid=" + special);
        Assert.Contains("href=\"addeditproduct.aspx?id=" + special + "&amp;returnurl=", html);
        Assert.Contains("note ", html);
    }

    [Fact]
    public async Task ShoppingListAddsUpdatesAndRemoves()
    {
        var admin = await Browser.Admin();
        int cat = await AddCategory(admin, Unique("list"));
        int cheap = await AddProduct(admin, Unique("cheap"), cat, price: "4");
        int offer = await AddProduct(admin, Unique("offer"), cat, price: "20", specialPrice: "15");

        var visitor = new Browser();
        // The reply body is just the list's item count after the add.
        Assert.Equal("1", await visitor.Get("addtowishlist.aspx?id=" + cheap));
        Assert.Equal("2", await visitor.Get("addtowishlist.aspx?id=" + offer));
        // The menu count follows the visitor's cookie onto any page.
        Assert.Contains(">Shopping List (2)</a>", await visitor.Get("aboutus.aspx"));

        // `updateindex=2` changes the second entry (`offer`), while `delindex=0` below removes the
        // first. Its row total then uses the special price: 2 × 15 = $30.00.
        Assert.Equal("2", await visitor.Get("addtowishlist.aspx?updateindex=2&description=gift&price=20&specialprice=15&quantity=2"));
        var html = await visitor.Get("wishlist.aspx");
        Assert.Contains("value=\"gift\"", html);
        Assert.Equal(new[] { "$4.00", "$30.00" }, Regex.Matches(html, "<td class=\"total\">([^<]+)</td>").Select(m => m.Groups[1].Value));

        Assert.Equal("1", await visitor.Get("addtowishlist.aspx?delindex=0"));
        html = await visitor.Get("wishlist.aspx");
        Assert.Contains("Shopping List (1)", html);
        Assert.Equal(new[] { "$30.00" }, Regex.Matches(html, "<td class=\"total\">([^<]+)</td>").Select(m => m.Groups[1].Value));
    }

    [Fact]
    public async Task StaticPagesShow()
    {
        var visitor = new Browser();
        Assert.Contains("<h2>About us</h2>", await visitor.Get("aboutus.aspx"));
        Assert.Contains("<h2>Privacy policy</h2>", await visitor.Get("privacypolicy.aspx"));
        Assert.Contains("<h2>Delivery</h2>", await visitor.Get("delivery.aspx"));
        // The session keeper replies with nothing but whitespace.
        Assert.Equal("", (await visitor.Get("sessionkeeper.aspx")).Trim());
    }
}
