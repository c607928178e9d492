/*
 * Checks the admin sign-in gate. A wrong password gives an alert and leaves the browser on
 * admin.aspx, and the right one leads to the category list. Each admin page asked for without
 * signing in ends on admin.aspx. Every check starts from a new Browser.
 */
using Xunit;

namespace Sunlight.Tests;

[Collection("site")]
public class AdminSignInTests
{
    [Fact]
    public async Task WrongPasswordShowsTheAlertAndOpensNoAdminPage()
    {
        var b = new Browser();
        var html = await b.SignIn("not the password");
        Assert.Contains("alert('Incorrect password.')", html);
        Assert.Equal("admin.aspx", b.Url);
        // Asking for an admin page after the failed attempt must still end on admin.aspx, so that
        // attempt left no signed-in state behind.
        await b.Get("categorylist.aspx");
        Assert.Equal("admin.aspx", b.Url);
    }

    [Fact]
    public async Task RightPasswordLeadsToTheCategoryList()
    {
        var b = new Browser();
        var html = await b.SignIn();
        Assert.Equal("categorylist.aspx", b.Url);
        Assert.Contains("btnDelete", html);
    }

    [Fact]
    public async Task AdminPagesRedirectToSignInFirst()
    {
        foreach (var page in new[] { "addeditcategory.aspx", "productlist.aspx", "addeditproduct.aspx", "messages.aspx", "backups.aspx" })
        {
            var b = new Browser();
            await b.Get(page);
            Assert.Equal("admin.aspx", b.Url);
        }
    }
}
