/*
 * Holds one classified ad as three strings: the ad text in Description, and the Size and Price
 * values that the news view models pull out of that text with regular expressions. Each setter
 * stores the value and then raises PropertyChanged with the property's name, even when the value
 * is unchanged, so bound views refresh. NewsViewModel saves and reopens whole lists of these
 * objects as .xml files through Serializer.
 */
using System;
using System.ComponentModel;

namespace Belnonex.Tools.NewsReader.Models
{
    [Serializable]
    public class News : INotifyPropertyChanged
    {
        #region ########## ATTRIBUTES ##########

        private string _size;

        private string _price;

        private string _description;

        #endregion

        #region ########## PROPERTIES ##########

        public string Size
        {
            get { return _size; }
            set
            {
                _size = value;
                NotifyPropertyChanged("Size");
            }
        }

        public string Price
        {
            get { return _price; }
            set
            {
                _price = value;
                NotifyPropertyChanged("Price");
            }
        }

        public string Description
        {
            get { return _description; }
            set
            {
                _description = value;
                NotifyPropertyChanged("Description");
            }
        }

        #endregion

        #region ########## METHODS ##########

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
