using OpenQA.Selenium;
using OpenQA.Selenium.Chrome;
using OpenQA.Selenium.Support.UI;
using Xunit;

namespace ClientPaging.Tests;

// Drives the site that ./start serves on 127.0.0.1:8080 in Debian's headless Chromium.
public class PagingTests
{
	static void OnPage(Action<ChromeDriver> test)
	{
		var options = new ChromeOptions { BinaryLocation = "/usr/bin/chromium" };
		options.AddArguments("--headless", "--no-sandbox", "--disable-gpu", "--disable-background-networking",
			"--disable-component-update", "--disable-sync", "--no-first-run",
			"--user-data-dir=" + Directory.CreateTempSubdirectory().FullName);
		using var driver = new ChromeDriver(ChromeDriverService.CreateDefaultService("/usr/bin", "chromedriver"), options);
		driver.Navigate().GoToUrl("http://127.0.0.1:8080/");
		test(driver);
	}

	static string Text(IWebDriver driver, string id) => driver.FindElement(By.Id(id)).Text;

	/// <summary>
	/// Joins the ids of the displayed tables whose id starts with "Page", such as "Page1" when only
	/// the first page shows.
	/// </summary>
	static string Shown(IWebDriver driver) => string.Join(",", driver.FindElements(By.CssSelector("table[id^=Page]"))
		.Where(page => page.Displayed).Select(page => page.GetDomProperty("id")));

	static void SetPageSize(IWebDriver driver, string size)
	{
		var box = driver.FindElement(By.Id("txtPageSize"));
		// Ctrl+A selects the old value, and Keys.Null releases Control before the new size is
		// typed.
		box.SendKeys(Keys.Control + "a" + Keys.Null + size + Keys.Tab);
		new WebDriverWait(driver, TimeSpan.FromSeconds(30)).Until(_ =>
		{
			// A WebDriverException, such as one from a stale element after the page reloads, also
			// ends the wait.
			try { return !box.Enabled; }
			catch (WebDriverException) { return true; }
		});
	}

	[Fact]
	public void ShowsTheProductsPaged() => OnPage(driver =>
	{
		Assert.Equal("25 Records", Text(driver, "lblRecords"));
		Assert.Equal("3 Pages", Text(driver, "lblPages"));
		Assert.Equal("Page1", Shown(driver));
		Assert.StartsWith("Page 1\nProduct ID: 1\nChai 39\nProduct ID: 2\n", Text(driver, "Page1"));
		var lastPage = driver.FindElements(By.CssSelector("#Page3 td[colspan]")).Select(box => box.GetDomProperty("textContent"));
		// Expects product IDs 21 through 25 on the third page.
		Assert.Equal(Enumerable.Range(21, 5).Select(id => "Product ID: " + id), lastPage);
		Assert.Contains("Guaraná Fantástica", driver.FindElement(By.Id("Page3")).GetDomProperty("textContent"));
	});

	[Fact]
	public void ChangesThePageSize() => OnPage(driver =>
	{
		SetPageSize(driver, "10" + Keys.Enter);
		Assert.Equal("Page1", Shown(driver));
		SetPageSize(driver, "7");
		// 25 records at 7 per page round up to 4 pages, and at 5 per page they fill exactly 5, so
		// there is no Page6.
		Assert.Equal("4 Pages", Text(driver, "lblPages"));
		Assert.Equal("Page1", Shown(driver));
		SetPageSize(driver, "5");
		Assert.Equal("5 Pages", Text(driver, "lblPages"));
		Assert.Empty(driver.FindElements(By.Id("Page6")));
		SetPageSize(driver, "ten");
		Assert.Contains("FormatException", driver.PageSource);
	});

	[Fact]
	public void BrowsesThePages() => OnPage(driver =>
	{
		// Next on the last page and Prev on the first page leave the shown page unchanged.
		foreach (var (button, shown) in new[] { ("Next", "Page2"), ("Last", "Page3"), ("Next", "Page3"),
			("Prev", "Page2"), ("First", "Page1"), ("Prev", "Page1") })
		{
			driver.FindElement(By.CssSelector($"input[value={button}]")).Click();
			Assert.Equal(shown, Shown(driver));
		}
	});
}
