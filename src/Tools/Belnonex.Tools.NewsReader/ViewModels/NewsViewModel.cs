/*
 * Acts as the abstract base of the category view models. Subclasses supply GetNewsType,
 * LoadNewsFromDate (adds one day's ads to AllNews) and UpdateNewsEntry (recomputes fields of a
 * loaded entry). LoadNews replaces AllNews with a new list, calls LoadNewsFromDate for each day
 * from FromDate through ToDate, then calls RefreshNews. RefreshNews builds FilteredNews by
 * dropping entries that contain an address or phone exclude word or that lack SearchText, and sets
 * NewsCount. The Save and Open commands write and read AllNews as an .xml file named from the type
 * and FromDate. The exclude lists are read in the constructor and again whenever
 * RefreshAddressFilters or RefreshPhoneFilters is called.
 */
using Belnonex.Common;
using Belnonex.Common.Extensions;
using Belnonex.Presentation;
using Belnonex.Presentation.ViewModels;
using Belnonex.Tools.NewsReader.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;

namespace Belnonex.Tools.NewsReader.ViewModels
{
    public abstract class NewsViewModel : INotifyPropertyChanged
    {
        #region ########## ATTRIBUTES ##########

        private const string NEWS_PATH = "News";

        private ObservableCollection<News> _filteredNews;

        private int _newsCount;

        private News _selectedItem;

        private string _searchText;

        /// <summary>
        /// Lowercased exclude words. The constructor creates this list through LoadExcludeList, and
        /// later refreshes refill the same instance.
        /// </summary>
        public ObservableCollection<string> _addressFilters;

        public ObservableCollection<string> _phoneFilters;

        #endregion

        #region ########## PROPERTIES ##########

        /// <summary>
        /// Only the date part is compared in the load loop. FromDate alone names the save file, so
        /// ranges sharing a start date share one file.
        /// </summary>
        public DateTime FromDate { get; set; }

        public DateTime ToDate { get; set; }

        public bool IsAddressFilterEnabled { get; set; }

        public bool IsPhoneFilterEnabled { get; set; }

        /// <summary>
        /// Replaced by a new instance on each load rather than cleared. It is null until the first
        /// load, and RefreshNews handles that case.
        /// </summary>
        public ObservableCollection<News> AllNews { get; set; }

        public ObservableCollection<CommandBase> Commands { get; set; }

        public ObservableCollection<News> FilteredNews
        {
            get { return _filteredNews; }
            set
            {
                _filteredNews = value;
                NotifyPropertyChanged("FilteredNews");
            }
        }

        public int NewsCount
        {
            get { return _newsCount; }
            set
            {
                _newsCount = value;
                NotifyPropertyChanged("NewsCount");
            }
        }

        public News SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                _selectedItem = value;
                NotifyPropertyChanged("SelectedItem");
            }
        }

        /// <summary>
        /// Setting this neither notifies nor filters; the new text applies on the next RefreshNews.
        /// </summary>
        public string SearchText
        {
            get { return _searchText; }
            set { _searchText = value; }
        }

        public string CurrentNewsFilePath
        {
            // Relative path under a "News" folder: the type name, then the date code, then ".xml".
            get { return Path.Combine(NEWS_PATH, string.Format("{0}{1}.xml", GetNewsType(), GetCurrentDateCode())); }
        }

        #endregion

        #region ########## METHODS ##########

        public NewsViewModel()
        {
            IsAddressFilterEnabled = true;
            IsPhoneFilterEnabled = true;

            ConfigureCommands();
            RefreshAddressFilters();
            RefreshPhoneFilters();
        }

        public void LoadNews()
        {
            LoadNewsFromInternet();
        }

        private void LoadNewsFromInternet()
        {
            AllNews = new ObservableCollection<News>();

            // A reversed range leaves AllNews empty and skips RefreshNews, so FilteredNews and
            // NewsCount keep their previous values.
            if (FromDate.Date > ToDate.Date) return;

            // The range is inclusive. For example, FromDate on the 1st and ToDate on the 3rd make
            // three calls.
            for (var date = FromDate; date.Date <= ToDate.Date; date = date.AddDays(1))
            {
                LoadNewsFromDate(date);
            }

            RefreshNews();
        }

        protected abstract string GetNewsType();

        protected abstract void LoadNewsFromDate(DateTime date);

        public void RefreshAddressFilters()
        {
            LoadExcludeList(ref _addressFilters, Properties.Settings.Default.ExcludedAddressFilePath);
        }

        public void RefreshPhoneFilters()
        {
            LoadExcludeList(ref _phoneFilters, Properties.Settings.Default.ExcludedPhonesFilePath);
        }

        /// <summary>
        /// Linear scan with exact, case-sensitive equality. AllNews must already exist, which
        /// LoadNewsFromInternet ensures before any day is loaded.
        /// </summary>
        protected bool NewsExists(string description)
        {
            foreach (var news in AllNews)
            {
                if (news.Description.Equals(description)) return true;
            }
            return false;
        }

        private void ConfigureCommands()
        {
            Commands = new ObservableCollection<CommandBase>();
            // CanExecuteNewsCommand returns true, so all three commands stay enabled.
            Commands.Add(new Command("Refresh", "Refresh News", FileUtilities.GetImageUriPath("refresh16x16.png"), ExecuteRefreshNews, CanExecuteNewsCommand));
            Commands.Add(new Command("Save", "Save News", FileUtilities.GetImageUriPath("save16x16.png"), ExecuteSaveNews, CanExecuteNewsCommand));
            Commands.Add(new Command("Open", "Open News", FileUtilities.GetImageUriPath("open16x16.png"), ExecuteOpenNews, CanExecuteNewsCommand));
        }

        private void LoadNewsFromFile(string fileName)
        {
            // Entries from the file are not checked for duplicates. Each one gets Size and Price
            // recomputed before filtering.
            AllNews = Serializer.Deserialize<ObservableCollection<News>>(fileName);

            foreach (News news in AllNews)
            {
                UpdateNewsEntry(news);
            }

            RefreshNews();
        }

        protected abstract void UpdateNewsEntry(News news);

        public void RefreshNews()
        {
            // A new FilteredNews is set, and bound views notified, even when AllNews is null. In
            // that case NewsCount is not updated.
            FilteredNews = new ObservableCollection<News>();

            if (AllNews == null) return;

            // The try/finally makes EndAction run even if filtering throws.
            ApplicationViewModel.BeginAction(ActionType.Silent);
            try
            {
                foreach (var news in AllNews)
                {
                    if (IsAddressFilterEnabled && ContainsExcludeWords(_addressFilters, news.Description)) continue;
                    if (IsPhoneFilterEnabled && ContainsExcludeWords(_phoneFilters, news.Description)) continue;
                    // Search is a case-insensitive substring test. For example, "Norte" keeps
                    // "zona norte centro".
                    if (!string.IsNullOrEmpty(SearchText) && !news.Description.ToLower().Contains(SearchText.ToLower())) continue;

                    FilteredNews.Add(news);
                }
            }
            finally
            {
                ApplicationViewModel.EndAction(ActionType.Silent);
            }

            NewsCount = FilteredNews.Count;
        }

        private void LoadExcludeList(ref ObservableCollection<string> list, string filePath)
        {
            // The ref parameter lets the first call create the list. Later calls clear and refill
            // that same instance.
            if (list == null) list = new ObservableCollection<string>();
            list.Clear();

            // If the file is missing, the list stays empty and that filter removes nothing.
            if (!File.Exists(filePath)) return;

            var excludedList = Serializer.Deserialize<ObservableCollection<string>>(filePath);
            foreach (var word in excludedList)
            {
                list.Add(word.ToLower());
            }
        }

        private bool ContainsExcludeWords(IList<string> excludeWords, string newsEntry)
        {
            foreach (var excludeWord in excludeWords)
            {
                // Both sides are lowercased. An empty word in the list would match, and so
                // exclude, every entry.
                if (newsEntry.ToLower().Contains(excludeWord.ToLower()))
                    return true;
            }
            return false;
        }

        private string GetCurrentDateCode()
        {
            // Day, month and year are joined with no separator.
            return FromDate.Day.CompleteTwoDigits() + FromDate.Month.CompleteTwoDigits() + FromDate.Year.ToString();
        }

        private void ExecuteOpenNews(object parameter)
        {
            // If no file exists for the current type and FromDate, nothing changes.
            if (!File.Exists(CurrentNewsFilePath)) return;

            LoadNewsFromFile(CurrentNewsFilePath);
        }

        private void ExecuteSaveNews(object parameter)
        {
            // Saves the unfiltered AllNews and replaces any file already at that path.
            Serializer.Serialize(AllNews, CurrentNewsFilePath);
        }

        private void ExecuteRefreshNews(object parameter)
        {
            RefreshNews();
        }

        private bool CanExecuteNewsCommand(object parameter)
        {
            return true;
        }

        #region ########## INotifyPropertyChangedMembers ##########

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #endregion
    }
}
