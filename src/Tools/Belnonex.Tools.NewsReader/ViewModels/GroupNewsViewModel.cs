/*
 * Drives the house, department and anticretico news view models from one date range and one Load
 * command. Load copies FromDate and ToDate into each child before that child loads, so all three
 * always use the range set here, which defaults to today for both dates. Each refresh method makes
 * every child re-read one kind of filter and then refresh its news, so the shown lists use the
 * newly read filter.
 */
using Belnonex.Common;
using System;

namespace Belnonex.Tools.NewsReader.ViewModels
{
    public class GroupNewsViewModel
    {
        #region ########## PROPERTIES ##########

        public DateTime FromDate { get; set; }

        public DateTime ToDate { get; set; }

        public HouseNewsViewModel HouseNewsVM { get; private set; }

        public DepartmentNewsViewModel DepartmentNewsVM { get; private set; }

        public AnticreticoNewsViewModel AnticreticoNewsVM { get; private set; }

        public Command LoadNewsCommand { get; set; }

        private NewsViewModel[] NewsVMs
        {
            // Built anew on every read, always in the order house, department, anticretico, which
            // is the order in which children are loaded and refreshed.
            get { return new NewsViewModel[] { HouseNewsVM, DepartmentNewsVM, AnticreticoNewsVM }; }
        }

        #endregion

        #region ########## METHODS ##########

        public GroupNewsViewModel()
        {
            FromDate = DateTime.Today;
            ToDate = DateTime.Today;

            HouseNewsVM = new HouseNewsViewModel();
            DepartmentNewsVM = new DepartmentNewsViewModel();
            AnticreticoNewsVM = new AnticreticoNewsViewModel();

            LoadNewsCommand = new Command("Load", ExecuteLoadNews);
        }

        public void RefreshAddressFilters()
        {
            foreach (var newsVM in NewsVMs)
            {
                newsVM.RefreshAddressFilters();
                newsVM.RefreshNews();
            }
        }

        public void RefreshPhoneFilters()
        {
            foreach (var newsVM in NewsVMs)
            {
                newsVM.RefreshPhoneFilters();
                newsVM.RefreshNews();
            }
        }

        private void ExecuteLoadNews(object parameter)
        {
            foreach (var newsVM in NewsVMs)
            {
                newsVM.FromDate = FromDate;
                newsVM.ToDate = ToDate;
                newsVM.LoadNews();
            }
        }

        #endregion
    }
}
