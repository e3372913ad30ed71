/*
 * Builds the crimp table an inspector sees. It loads the works for the session's current role from
 * the local database and fetches each work's inspections in one query. Each crimp is translated
 * into a view model with its own inspections and gets the job and site of its work. Once the view
 * model is bound, the columns are rebuilt, grouped by site, and the size column is dropped on
 * small phones. The grid starts hidden, and HideOrShowGrid decides visibility after the crimps are
 * bound.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using WELVEBEX.Model.Sqlite;
using WELVEBEX.Model.Translators;
using WELVEBEX.ViewModel;
using DevExpress.Data;
using DevExpress.Mobile.DataGrid;
using Plugin.Localization;
using Xamarin.Forms;

namespace WELVEBEX.Controls.WelvebexGrid
{
	public class InspectorGrid : WelvebexMainTableView
	{
		public override async Task InitializeData()
		{
			// Each call starts a fresh GridViewModel, so crimps from an earlier load are not
			// carried over.
			ViewModel = new GridViewModel();
		    ViewModel.IsGridVisible = false;

			ViewModel.InitializeViewModel();
			// Clearing first keeps repeat calls from stacking a second set of the same columns.
			Grid.Columns.Clear();

			// The role comes from the session, so the same grid lists whatever works that role is
			// given.
			var works = await App.WELVEBEXApp.LocalDatabase.GetWorks(App.WELVEBEXApp.Session.Role, false);

		    foreach (var work in works)
		    {
		        var crimpIds = work.Crimps.Select(x => x.ID).ToArray();
		        // There is one query per work, not per crimp. For a work with 3 crimps, one call
		        // returns all their inspections, and the filter below splits them by CrimpID.
		        var inspections = await App.WELVEBEXApp.LocalDatabase.GetInspectionsByCrimpIDs(crimpIds);

		        foreach (var crimp in work.Crimps)
		        {
		            // Only inspections whose CrimpID matches this crimp are passed to the
		            // translator, so a crimp with none gets an empty list.
		            var inspectionsForCrimp = DB2ModelInspectionTranslator.Translate(inspections.Where(x => x.CrimpID == crimp.ID).ToList());
		            var crimpViewModel = DB2ModelCrimpTranslator.Translate(crimp, inspectionsForCrimp);
		            // Job and site fields are copied from the owning work, so every crimp of one
		            // work shares the same job and site.
		            crimpViewModel.JobID = work.WorkData.JobID;
		            crimpViewModel.JobName = work.WorkData.JobName;
		            crimpViewModel.SiteID = work.WorkData.SiteID;
		            crimpViewModel.SiteName = work.WorkData.SiteName;
		            ViewModel.Crimps.Add(crimpViewModel);
		        }
		    }

			// Binding happens after Crimps is fully filled, so the grid sees the finished list.
			BindingContext = ViewModel;

		    // Called after binding so visibility reflects the loaded crimps.
		    HideOrShowGrid();

            // With IsGrouped on and GroupInterval.Value, rows sharing the same JobSiteGroupValue
            // fall under one site group header.
            Grid.Columns.Add(new TextColumn
                                    {
                                        FieldName = "JobSiteGroupValue", 
                                        Caption = CrossLocalization.Current["captionSite"],
                                        IsGrouped = true,
                                        GroupInterval = ColumnGroupInterval.Value
                                    });

		    // Only SmallPhone skips the size column, while BigPhone and Tablet show it.
		    if (App.WELVEBEXApp.Device.DeviceType != Data.DeviceType.SmallPhone)
		    {
		        Grid.Columns.Add(new NumberColumn
		        {
		            FieldName = "ConnectorSize",
		            Caption = CrossLocalization.Current["captionSize"],

		            Width = 5000,
		            ContentAlignment = ColumnContentAlignment.Center
		        });
		    }

		    // The format puts the short date and the short time of the current culture on two
		    // lines, so a value shows the date with the time below it.
		    Grid.Columns.Add(new TextColumn
		                         {
		                             FieldName = "CrimpDateLbl", Caption = CrossLocalization.Current["captionDate"],
		                             Width = 10000,
		                             DisplayFormat = "{0:d}\r\n{0:t}", ContentAlignment = ColumnContentAlignment.Center
		                         });


		    Grid.Columns.Add(new TextColumn
		                         {
		                             FieldName = "Location", Caption = CrossLocalization.Current["captionLocation"],
		                             Width = 15000,
		                             ContentAlignment = ColumnContentAlignment.Center
		                         });

		    // Torque is shown without its unit, and SortMode Default leaves sorting to the grid's
		    // usual behaviour for numbers.
		    Grid.Columns.Add(new NumberColumn
		                         {
		                             FieldName = "TorqueWithoutUnit", Caption = CrossLocalization.Current["captionTorque"],
		                             Width = 6500,
		                             ContentAlignment = ColumnContentAlignment.Center,
		                             SortMode = ColumnSortMode.Default
		                         });

		    // Only this grid has the inspection column, which shows ApprovalIcon per crimp.
		    Grid.Columns.Add(new ImageColumn
		                         {
		                             FieldName = "ApprovalIcon", Caption = CrossLocalization.Current["captionInspection"],
		                             Width = 5500,
		                             ContentAlignment = ColumnContentAlignment.Center
		                         });
		}
	}
}
