/*
 * Edits a word list kept in the file at the path passed in. The constructor loads the file into
 * Items, sorted and lowercased, and wires AddItemCommand. Each add appends the word, clears
 * FilterText and at once writes the whole Items list back to the same file. MainViewModel opens
 * this editor on the address and phone exclude-list paths.
 */
using Belnonex.Common;
using Belnonex.Common.Extensions;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;

namespace Belnonex.Tools.NewsReader.ViewModels
{
    public class ListEditorViewModel : INotifyPropertyChanged
    {
        #region ########## PROPERTIES ##########

        public Command AddItemCommand { get; set; }

        public string FilterText
        {
            get { return _filterText; }
            set
            {
                _filterText = value;
                NotifyPropertyChanged("FilterText");
            }
        }

        public ObservableCollection<string> Items
        {
            get { return _items; }
            set
            {
                _items = value;
                NotifyPropertyChanged("Items");
            }
        }

        #endregion

        #region ########## ATTRIBUTES ##########

        public string _filePath;

        public string _filterText;

        public ObservableCollection<string> _items;

        #endregion

        #region ########## METHODS ##########

        public ListEditorViewModel(string filePath)
        {
            _filePath = filePath;

            LoadItems();
            ConfigureCommands();
        }

        private void LoadItems()
        {
            Items = new ObservableCollection<string>();
            // If there is no file yet, Items stays empty; the first successful add serializes to
            // this path.
            if (!File.Exists(_filePath)) return;

            var list = Serializer.Deserialize<ObservableCollection<string>>(_filePath);
            // Words are sorted by their stored text before they are lowercased.
            var orderedList = list.OrderBy(i => i);
            foreach (string word in orderedList)
            {
                Items.Add(word.ToLower());
            }
        }

        private void ConfigureCommands()
        {
            AddItemCommand = new Command("Add", ExecuteAddItem);
        }

        private void ExecuteAddItem(object parameter)
        {
            // Empty input is ignored. The duplicate check is case-sensitive, and an added word is
            // stored as typed rather than lowercased or sorted.
            if (string.IsNullOrEmpty(parameter.ToString())) return;
            if (Items.Contains(parameter.ToString())) return;

            Items.Add(parameter.ToString());

            FilterText = string.Empty;

            Serializer.Serialize(Items, _filePath);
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
