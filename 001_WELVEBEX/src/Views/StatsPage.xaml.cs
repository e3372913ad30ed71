/*
 * Shows statistics for a list of crimp view models, bound to a StatsViewModel that the constructor
 * builds from the passed list and total count. Four underline separators mark the active
 * calculation mode. The page sets them directly when it appears, and again whenever the view model
 * raises a change to CurrentMode. Appearing also starts loading in CalcMode.None, and the grid
 * handler tints alternate rows.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using WELVEBEX.Model.Stats;
using WELVEBEX.ViewModel;
using DevExpress.Mobile.DataGrid;
using DevExpress.Mobile.DataGrid.Definitions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WELVEBEX.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StatsPage : ContentPage
    {
        private Color InactiveButtonColor;
        private Color ActiveButtonColor;

        public StatsViewModel viewModel { get; set; }

        public StatsPage(IList<CrimpViewModel> crimps, int totalCrimpsCount)
        {
            InitializeComponent();

            viewModel = new StatsViewModel();
            viewModel.PropertyChanged += ViewModel_PropertyChanged;

            // The crimps are copied into a new ObservableCollection, so later changes to the
            // caller's list do not reach the view model.
            viewModel.Crimps = new ObservableCollection<CrimpViewModel>(crimps);
            viewModel.TotalNumberOfCrimps = totalCrimpsCount;

            BindingContext = viewModel;

            InactiveButtonColor = Color.FromHex("#3C3C3C");
            ActiveButtonColor = Color.FromHex("#48ADF8");
        }

        private void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only CurrentMode changes recolor the underlines, and None maps to the by-day
            // underline. A mode outside these four cases leaves the colors as they were.
            if (e.PropertyName == "CurrentMode")
            {
                switch (viewModel.CurrentMode)
                {
                    case CalcMode.None:
                        SetButtonColors(btnByDayUnderline);
                        break;
                    case CalcMode.ByInstaller:
                        SetButtonColors(btnByInstallerUnderline);
                        break;
                    case CalcMode.ByTool:
                        SetButtonColors(btnByToolrUnderline);
                        break;
                    case CalcMode.BySiteAndJobName:
                        SetButtonColors(btnBySiteAndJobNameUnderline);
                        break;
                }
            }
        }

        private void SetButtonColors(Controls.SeparatorControl activeSeparator)
        {
            // Exactly one underline turns active when activeSeparator is one of these four.
            // Otherwise every underline becomes inactive.
            var all = new Controls.SeparatorControl[] { btnByDayUnderline, btnByInstallerUnderline, btnBySiteAndJobNameUnderline, btnByToolrUnderline };
            foreach (var item in all)
            {
                if (item.Equals(activeSeparator))
                {
                    item.Color = ActiveButtonColor;
                }
                else
                {
                    item.Color = InactiveButtonColor;
                }
            }
        }

        private void GridControl_CustomizeCell(CustomizeCellEventArgs e)
        {
            // Tints row handles 1, 3, 5 and so on. A negative handle such as -1 gives -1 % 2 == -1
            // in C#, so it is never tinted.
            if (e.RowHandle % 2 == 1)
            {
                e.BackgroundColor = Color.FromHex("E5F6F5");
            }
            e.Handled = true;
        }

        async void Init()
        {
            await viewModel.Init(CalcMode.None);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            SetButtonColors(btnByDayUnderline);
            // Init is async void and not awaited, so OnAppearing returns before loading finishes.
            Init();
        }
    }
}
