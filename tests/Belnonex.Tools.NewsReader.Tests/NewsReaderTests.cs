/*
 * Tests the news reader end to end against a local LosTiemposServer. Each test runs in a new
 * temporary working folder, writes the ads file that the server answers from, and routes default
 * web requests through the server as a proxy. Parallel runs are off because the working folder and
 * the default proxy are shared by the whole process.
 */
using Belnonex.Common;
using Belnonex.Mef.Interfaces;
using Belnonex.Tools.NewsReader.Models;
using Belnonex.Tools.NewsReader.Properties;
using Belnonex.Tools.NewsReader.ViewModels;
using LosTiempos;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Belnonex.Tools.NewsReader.Tests
{
    public class NewsReaderTests : IDisposable
    {
        private static readonly DateTime Day1 = new DateTime(2026, 12, 9);

        private static readonly DateTime Day2 = Day1.AddDays(1);

        private readonly string _previousFolder = Environment.CurrentDirectory;

        private readonly LosTiemposServer _site;

        public NewsReaderTests()
        {
            // Relative paths, such as ads.tsv and the News folder, now resolve inside this folder.
            Environment.CurrentDirectory = Directory.CreateTempSubdirectory().FullName;
            // Port 0 lets the system pick a free port, which Port reports. The ads path is made
            // absolute because Dispose restores the working folder.
            _site = new LosTiemposServer(0, Path.GetFullPath("ads.tsv"));
            WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", _site.Port);
        }

        public void Dispose()
        {
            _site.Dispose();
            Environment.CurrentDirectory = _previousFolder;
        }

        private static string Ad(int subsection, DateTime date, string text)
        {
            // Gives a tab-separated line of subsection, day-month-year date with dashes, and text,
            // which the server matches on subsection and date.
            return string.Format("{0}\t{1:dd-MM-yyyy}\t{2}", subsection, date, text);
        }

        private static GroupNewsViewModel Load(DateTime fromDate, DateTime toDate, params string[] ads)
        {
            File.WriteAllLines("ads.tsv", ads);
            var group = new GroupNewsViewModel() { FromDate = fromDate, ToDate = toDate };
            group.LoadNewsCommand.Execute(null);
            return group;
        }

        private static string[] Descriptions(NewsViewModel newsVM)
        {
            return newsVM.FilteredNews.Select(n => n.Description).ToArray();
        }

        private static void Run(NewsViewModel newsVM, string commandName)
        {
            // Single fails the test if no command, or more than one, has that name.
            newsVM.Commands.Single(c => c.Name == commandName).Execute(null);
        }

        [Fact]
        public void AddInAssemblyExportsMainViewModelAsItsOnlyAddIn()
        {
            // MEF itself can't reflect over MainViewModel here: its IAddIn members need the WPF assemblies, which don't load on Linux.
            var paths = Directory.GetFiles(RuntimeEnvironment.GetRuntimeDirectory(), "*.dll").Concat(Directory.GetFiles(AppContext.BaseDirectory, "*.dll"));
            // The resolver sees the runtime's assemblies and those beside the tests, so types
            // resolve from metadata without running any code.
            using (var context = new MetadataLoadContext(new PathAssemblyResolver(paths)))
            {
                // Metadata types are not runtime Type objects, so they are compared by full name;
                // the first Export argument is the contract type.
                var exports = context.LoadFromAssemblyPath(typeof(GroupNewsViewModel).Assembly.Location).GetTypes().Where(t => t.CustomAttributes.Any(a =>
                    a.AttributeType.FullName == typeof(ExportAttribute).FullName && ((Type)a.ConstructorArguments[0].Value).FullName == typeof(IAddIn).FullName));

                var addIn = Assert.Single(exports);
                Assert.Equal(typeof(GroupNewsViewModel).Namespace + "." + nameof(MainViewModel), addIn.FullName);
                Assert.Contains(addIn.GetInterfaces(), i => i.FullName == typeof(IAddIn).FullName);
                // Only a public parameterless constructor passes this check.
                Assert.NotNull(addIn.GetConstructor(Type.EmptyTypes));
            }
        }

        [Fact]
        public void LoadFillsEachCategoryWithItsOwnAdsOfTheRangeOnce()
        {
            // Only subsection 8 ads within the range reach houses, and the text that repeats
            // across both days shows once; subsection 9 goes to departments and 27 to anticretico.
            var group = Load(Day1, Day2,
                Ad(8, Day1, "Casa zona norte 300 m2 en 85.000 $us"), Ad(8, Day2, "Casa zona norte 300 m2 en 85.000 $us"),
                Ad(8, Day2, "Casa zona sud"), Ad(8, Day2.AddDays(1), "Casa fuera de fecha"),
                Ad(9, Day1, "Departamento centrico"), Ad(27, Day2, "Anticretico en Cala Cala"));

            Assert.Equal(new[] { "Casa zona norte 300 m2 en 85.000 $us", "Casa zona sud" }, Descriptions(group.HouseNewsVM));
            Assert.Equal(new[] { "Departamento centrico" }, Descriptions(group.DepartmentNewsVM));
            Assert.Equal(new[] { "Anticretico en Cala Cala" }, Descriptions(group.AnticreticoNewsVM));
            // The size comes from "300 m2", and the price comes from "85.000 $us" with the
            // thousands dot dropped.
            Assert.Equal("300", group.HouseNewsVM.FilteredNews[0].Size.Trim());
            Assert.Equal("85000", group.HouseNewsVM.FilteredNews[0].Price.Trim());
        }

        [Fact]
        public void ParserDropsMarkupAndTrailerAndReadsEachPriceForm()
        {
            // The expected description keeps only the text before the tag and loses the entity.
            // Sizes are read before "mts" and "m2", and prices from "$50.000", "45000 Bs" and a
            // bare "70.000".
            var house = Load(Day1, Day1, Ad(8, Day1, "Casa&#x7; 120 mts y 200 m2 $50.000 o 45000 Bs o 70.000, ok<z5>Calle 1")).HouseNewsVM.FilteredNews.Single();

            Assert.Equal("Casa 120 mts y 200 m2 $50.000 o 45000 Bs o 70.000, ok", house.Description);
            Assert.Equal(new[] { "120", "200" }, house.Size.Split(' ', StringSplitOptions.RemoveEmptyEntries));
            Assert.Equal(new[] { "50000", "45000", "70000" }, house.Price.Split(' ', StringSplitOptions.RemoveEmptyEntries));
        }

        [Fact]
        public void FiltersAndSearchTextNarrowTheList()
        {
            Serializer.Serialize(new List<string>() { "America" }, Settings.Default.ExcludedAddressFilePath);
            Serializer.Serialize(new List<string>() { "4422222" }, Settings.Default.ExcludedPhonesFilePath);
            var houses = Load(Day1, Day1, Ad(8, Day1, "Casa Av. America tel 4411111"), Ad(8, Day1, "Casa zona sud tel 4422222"),
                Ad(8, Day1, "Casa zona norte"), Ad(8, Day1, "Casa zona este")).HouseNewsVM;
            // "America" hides the first ad by address and "4422222" hides the second by phone.
            Assert.Equal(new[] { "Casa zona norte", "Casa zona este" }, Descriptions(houses));

            houses.IsPhoneFilterEnabled = false;
            Run(houses, "Refresh");
            Assert.Equal(new[] { "Casa zona sud tel 4422222", "Casa zona norte", "Casa zona este" }, Descriptions(houses));

            houses.IsPhoneFilterEnabled = true;
            houses.IsAddressFilterEnabled = false;
            Run(houses, "Refresh");
            // With the address filter off and the phone filter on, only the ad with the excluded
            // phone stays hidden, and NewsCount follows the filtered list.
            Assert.Equal(new[] { "Casa Av. America tel 4411111", "Casa zona norte", "Casa zona este" }, Descriptions(houses));
            Assert.Equal(3, houses.NewsCount);

            // The search ignores case and also applies to the filtered list.
            houses.SearchText = "NORTE";
            Run(houses, "Refresh");
            Assert.Equal(new[] { "Casa zona norte" }, Descriptions(houses));
            Assert.Equal(1, houses.NewsCount);
        }

        [Fact]
        public void SavedListOpensAgainWithSizeAndPriceRecomputed()
        {
            var houses = Load(Day1, Day1, Ad(8, Day1, "Casa 250 m2 en 70.000, zona norte")).HouseNewsVM;
            Run(houses, "Save");

            // The test expects Save to write News/Casas, then the start date as ddMMyyyy, then
            // .xml.
            string path = Path.Combine("News", "Casas" + Day1.ToString("ddMMyyyy") + ".xml");
            var saved = Serializer.Deserialize<List<News>>(path);
            // Clearing size and price in the file checks that Open recomputes them from the
            // description.
            saved[0].Size = saved[0].Price = null;
            Serializer.Serialize(saved, path);

            var reopened = new HouseNewsViewModel() { FromDate = Day1 };
            Run(reopened, "Open");
            var entry = Assert.Single(reopened.FilteredNews);
            Assert.Equal(houses.FilteredNews[0].Description, entry.Description);
            Assert.Equal(houses.FilteredNews[0].Size, entry.Size);
            Assert.Equal(houses.FilteredNews[0].Price, entry.Price);

            // No file exists for Day2, so Open must keep the same list object.
            var shown = reopened.FilteredNews;
            reopened.FromDate = Day2;
            Run(reopened, "Open");
            Assert.Same(shown, reopened.FilteredNews);
        }

        [Fact]
        public void EditedListIsSortedSavedAndHidesItsEntryOnceRefreshed()
        {
            string path = Settings.Default.ExcludedAddressFilePath;
            Serializer.Serialize(new List<string>() { "Zona Sud", "america" }, path);
            var group = Load(Day1, Day1, Ad(8, Day1, "Casa zona norte"), Ad(8, Day1, "Casa zona este"));

            var editor = new ListEditorViewModel(path);
            // The stored items come back lowercased and sorted.
            Assert.Equal(new[] { "america", "zona sud" }, editor.Items);

            // Empty text and an existing item are ignored. A new item goes after the sorted ones,
            // clears FilterText and is saved at once.
            editor.AddItemCommand.Execute(string.Empty);
            editor.AddItemCommand.Execute("america");
            editor.FilterText = "norte";
            editor.AddItemCommand.Execute("norte");
            Assert.Equal(new[] { "america", "zona sud", "norte" }, editor.Items);
            Assert.Equal(string.Empty, editor.FilterText);
            Assert.Equal(editor.Items, Serializer.Deserialize<List<string>>(path));

            // Only RefreshAddressFilters applies the edited file, and then "norte" hides one
            // house.
            Assert.Equal(2, group.HouseNewsVM.NewsCount);
            group.RefreshAddressFilters();
            Assert.Equal(new[] { "Casa zona este" }, Descriptions(group.HouseNewsVM));

            Serializer.Serialize(new List<string>() { "america" }, path);
            group.RefreshAddressFilters();
            Assert.Equal(2, group.HouseNewsVM.NewsCount);
        }

        [Fact]
        public void UnreachableSiteGivesAnEmptyList()
        {
            // With the server stopped, loading is expected to give an empty list and not throw.
            _site.Dispose();

            var houses = Load(Day1, Day1, Ad(8, Day1, "Casa zona norte")).HouseNewsVM;

            Assert.Empty(houses.FilteredNews);
            Assert.Equal(0, houses.NewsCount);
        }
    }
}
