/*
 * Loads the apartment category of the same classified pages into NewsViewModel.AllNews. It runs
 * once per day of the base class's range, splitting each page into ad fragments and stripping
 * their tags and the leading date. New texts are stored with a Size and a Price found by regular
 * expressions. UpdateNewsEntry recomputes those two fields for entries that were deserialized from
 * a saved file, so saved lists always show values from the current expressions.
 */
using Belnonex.Common.Extensions;
using System;
using System.Net;
using System.Text.RegularExpressions;

namespace Belnonex.Tools.NewsReader.ViewModels
{
    public class DepartmentNewsViewModel : NewsViewModel
    {
        /// <summary>
        /// The day, month and year fill the placeholders in that order. Apart from the subseccion
        /// number, the link matches the one used by the other two category view models.
        /// </summary>
        private const string NEWS_LINK = "http://www.lostiempos.com/clasificados-subseccion.php?fecha={0}-{1}-{2}&seccion=4&subseccion=9";

        /// <summary>
        /// Because group 1 spans every branch, the price text keeps its surrounding whitespace. For
        /// example, " 45000," matches the last branch, and removing the comma leaves " 45000".
        /// </summary>
        private const string MATCH_EXPRESSION_PRICE = @"(\$(\d+\.\d\d\d)\s+|\s+(\d+\.\d\d\d)\s+|\s+(\d+\.\d\d\d)\.|\s+(\d+\.\d\d\d)\$|\s+\d+\s+\$|\s+(\d\d\d\d\d)\s+|\s+(\d+\.\d\d\d|\d\d\d\d\d)\,)";

        protected override string GetNewsType()
        {
            // Becomes the first part of the saved file name built in CurrentNewsFilePath.
            return "Departamentos";
        }

        protected override void LoadNewsFromDate(DateTime date)
        {
            string newsLink = string.Format(NEWS_LINK, date.Day.CompleteTwoDigits(), date.Month.CompleteTwoDigits(), date.Year);

            WebClient webClient = new WebClient();

            string newsPage = null;

            try
            {
                newsPage = webClient.DownloadString(newsLink);
            }
            catch
            {
                // When the download fails, no entries are added for this date and no exception
                // escapes.
                return;
            }

            // Only pieces that begin with "<span" are taken as ads.
            string[] splited = newsPage.Split(new string[] { "<p>" }, StringSplitOptions.None);

            foreach (var item in splited)
            {
                if (!item.StartsWith(@"<span")) continue;

                string newEntry = item;

                newEntry = newEntry.Replace("</p>", string.Empty);
                newEntry = newEntry.Replace("</span>", string.Empty);
                newEntry = newEntry.Replace(@"<span class=""en_rouge""><span class=""en_gris"">", string.Empty);
                newEntry = newEntry.Replace("&#x7;", string.Empty);

                // Cuts the text at the location tag and then at the first line break, so only the
                // first line of the ad is kept.
                int locationTagPos = newEntry.IndexOf("<z5>");
                if (locationTagPos != -1)
                {
                    newEntry = newEntry.Remove(locationTagPos);
                }

                int locationTrailerPos = newEntry.IndexOf("\n");
                if (locationTrailerPos != -1)
                {
                    newEntry = newEntry.Remove(locationTrailerPos);
                }

                // Entries made only of whitespace are skipped. The stored text itself is not
                // trimmed.
                if (!string.IsNullOrEmpty(newEntry.Trim()))
                {
                    // Removes Date String (ex: 30.09.2013)
                    int descriptionPos = newEntry.IndexOf(". ");
                    if (descriptionPos != -1)
                    {
                        newEntry = newEntry.Substring(descriptionPos + 2);
                    }

                    AddNewsEntry(newEntry);
                }
            }
        }

        private void AddNewsEntry(string description)
        {
            // Duplicate texts are skipped by exact, case-sensitive comparison with every entry
            // loaded so far.
            if (NewsExists(description)) return;

            string size = string.Empty;
            MatchCollection matchesSize = Regex.Matches(description, @"\s+(\d+)\s+(m2|mts|mts2|metros)");
            foreach (Match match in matchesSize)
            {
                size = size + match.Groups[1].Value + " ";
            }

            string price = string.Empty;
            MatchCollection matchesPrice = Regex.Matches(description, MATCH_EXPRESSION_PRICE);
            foreach (Match match in matchesPrice)
            {
                price = price + match.Groups[1].Value.Replace("$", string.Empty).Replace(".", string.Empty).Replace(",", string.Empty) + " ";
            }

            AllNews.Add(new Models.News() { Description = description, Size = size, Price = price });
        }

        /// <summary>
        /// Leaves Description as it is and overwrites Size and Price, which raises PropertyChanged
        /// for both.
        /// </summary>
        protected override void UpdateNewsEntry(Models.News news)
        {
            string size = string.Empty;
            MatchCollection matchesSize = Regex.Matches(news.Description, @"\s+(\d+)\s+(m2|mts|mts2|metros)");
            foreach (Match match in matchesSize)
            {
                size = size + match.Groups[1].Value + " ";
            }

            string price = string.Empty;
            MatchCollection matchesPrice = Regex.Matches(news.Description, MATCH_EXPRESSION_PRICE);
            foreach (Match match in matchesPrice)
            {
                price = price + match.Groups[1].Value.Replace("$", string.Empty).Replace(".", string.Empty).Replace(",", string.Empty) + " ";
            }

            news.Size = size;
            news.Price = price;
        }
    }
}
