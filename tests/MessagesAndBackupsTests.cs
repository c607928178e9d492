/*
 * Exercises the contact form, the admin messages list and its pager, the backups page, the monthly
 * view counter and the cleanup of unused pictures, all over HTTP against the running site. Each
 * test acts through `Browser` gets and posts, usually signed in with `Browser.Admin()`, and checks
 * the returned HTML with substring and regex matches. Every test runs in the "site" collection, so
 * all of them share one started site and one database. Each test picks out its own rows by the
 * names it passed through `Unique`.
 */
using System.Text.RegularExpressions;
using Xunit;
using static Sunlight.Tests.Catalogue;

namespace Sunlight.Tests;

[Collection("site")]
public class MessagesAndBackupsTests
{
    /// <summary>
    /// Email and message are both built from the one name, so later checks can find every cell of
    /// the message by that name alone.
    /// </summary>
    static Task<string> Send(Browser visitor, string name) =>
        visitor.Post("contactus.aspx", "btnSend", new[] { ("txtName", name), ("txtEmail", name + "@example.com"), ("txtPhone", "555 0100"), ("txtMessage", "Hello from " + name) });

    [Fact]
    public async Task ContactMessageReachesTheMessagesPageAndCanBeDeleted()
    {
        string name = Unique("visitor");
        Assert.Contains("alert('Thank you. Your message was sent.')", await Send(new Browser(), name));

        var admin = await Browser.Admin();
        var html = await admin.Get("messages.aspx");
        // Cells are matched in column order with any whitespace between them, and only the date
        // part of the last cell is checked, so the time of sending doesn't matter.
        Assert.Matches("<td>" + name + "</td>\\s*<td>" + name + "@example.com</td>\\s*<td>555 0100</td>\\s*<td>Hello from " + name + "</td>\\s*<td>" + DateTime.Now.ToString("yyyy-MM-dd"), html);
        // The lazy `[\s\S]*?` stops at the first delete link after the name, which is the one in
        // that message's row.
        var id = Regex.Match(html, name + "[\\s\\S]*?messages.aspx\\?delete=(\\d+)").Groups[1].Value;
        html = await admin.Get("messages.aspx?delete=" + id);
        // `Url` holds the address the response finally came from, so this checks the delete ended
        // on the plain messages page.
        Assert.Equal("messages.aspx", admin.Url);
        Assert.DoesNotContain(name, html);
    }

    [Fact]
    public async Task MessagesPagerReachesTheSecondPage()
    {
        var visitor = new Browser();
        string prefix = Unique("m");
        // The loop sends 31 messages, x0x to x30x. The checks show the list is newest first and
        // spills onto a second page, with `p=1` as the second page.
        for (int i = 0; i <= 30; i++)
            await Send(visitor, prefix + "x" + i + "x");
        var admin = await Browser.Admin();
        var first = await admin.Get("messages.aspx");
        Assert.Contains("<a href=\"messages.aspx?p=1\">", first);
        var second = await admin.Get("messages.aspx?p=1");
        Assert.Contains(prefix + "x30x", first);
        Assert.DoesNotContain(prefix + "x0x", first);
        Assert.Contains(prefix + "x0x", second);
        Assert.DoesNotContain(prefix + "x30x", second);
    }

    [Fact]
    public async Task BackupsPageListsTheBackupFiles()
    {
        // The file goes straight into the site's backups folder, and the finally block removes it
        // even when the assertion fails.
        var file = Path.Combine(Site.Root, "src/backups", Unique("db") + ".bak");
        File.WriteAllText(file, "backup");
        try
        {
            var html = await (await Browser.Admin()).Get("backups.aspx");
            Assert.Contains("<a href=\"backups/" + Path.GetFileName(file) + "\">", html);
        }
        finally
        {
            File.Delete(file);
        }
    }

    [Fact]
    public async Task EveryTenthPageViewAddsTenToTheMonth()
    {
        var admin = await Browser.Admin();
        async Task<int> Views()
        {
            // Each call is itself a page view and counts toward the totals. A month with no row
            // reads as zero.
            var m = Regex.Match(await admin.Get("backups.aspx"), "<td>" + DateTime.Now.ToString("yyyy-MM") + "</td><td>(\\d+)</td>");
            return m.Success ? int.Parse(m.Groups[1].Value) : 0;
        }
        // wait for a write, after which the view that saw it is the first of the next ten
        int start = await Views(), seen;
        // This fails if ten views pass with no change, since the count should move once in every
        // ten views.
        for (int i = 0; (seen = await Views()) == start; i++)
            Assert.True(i < 10, "no write after ten views");

        // Each round is 8 about-us views plus two `Views` calls, ten views in all. In round one,
        // the view that saw `seen` was view 1 and the about-us views are 2 to 9. The first check
        // is view 10 and still reads `seen`, and the next is view 1 of a new ten and reads `seen +
        // 10`.
        for (int round = 1; round <= 2; round++)
        {
            for (int i = 0; i < 8; i++)
                await admin.Get("aboutus.aspx");
            Assert.Equal(seen + 10 * (round - 1), await Views());   // the tenth view
            Assert.Equal(seen + 10 * round, await Views());
        }

        // views from requests at the same time are neither lost nor written twice
        await Task.WhenAll(Enumerable.Range(0, 14).Select(async _ =>
        {
            // Each `Browser` has its own cookies, so these are 14 separate visitors.
            var visitor = new Browser();
            for (int i = 0; i < 7; i++)
                await visitor.Get("aboutus.aspx");
        }));
        // 14 × 7 = 98 views. Together with the one view already counted after round two, that is
        // 99, which holds nine writes of ten: `seen + 20 + 90 = seen + 110`. This check is the
        // hundredth view, which still reads that value, and the next view reads `seen + 120`.
        Assert.Equal(seen + 110, await Views());
        Assert.Equal(seen + 120, await Views());
    }

    [Fact]
    public async Task DeletingUnusedPicturesKeepsTheUsedOnes()
    {
        var admin = await Browser.Admin();
        int cat = await AddCategory(admin, Unique("used"), icon: Photo);
        // The stored file name of the category's icon is read from the `productpic` link on its
        // edit page.
        var used = Regex.Match(await admin.Get("addeditcategory.aspx?id=" + cat), "productpic/([^\"]+)\"").Groups[1].Value;
        var orphan = Site.Pic(Unique("orphan") + ".png");
        File.WriteAllBytes(orphan, Photo);

        // Posting `btnDel` with no fields runs the cleanup. Afterwards the orphan is gone while
        // the category's picture and `noicon.png` remain.
        await admin.Post("backups.aspx", "btnDel", Array.Empty<(string, string)>());
        Assert.False(File.Exists(orphan));
        Assert.True(File.Exists(Site.Pic(used)));
        Assert.True(File.Exists(Site.Pic("noicon.png")));
    }
}
