/*
 * Builds the crimp table an installer sees. It follows the same load path as the inspector table:
 * works from the local database, one inspection query per work, and each crimp translated with its
 * own inspections and stamped with the job and site of its work. Unlike that table, it always asks
 * for Installer works whatever the session role is. It always shows the size column and has no
 * inspection icon column. The grid starts hidden, and visibility is settled by HideOrShowGrid once
 * the view model is bound.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using WELVEBEX.Data;
using WELVEBEX.Model.Sqlite;
using WELVEBEX.Model.Translators;
using WELVEBEX.ViewModel;
using DevExpress.Data;
using DevExpress.Mobile.DataGrid;
using Plugin.Localization;
using Xamarin.Forms;

namespace WELVEBEX.Controls.WelvebexGrid
{
	public class InstallerGrid : WelvebexMainTableView
	{
		public override async Task InitializeData()
		{
			// A new view model on each call drops crimps from any earlier load.
			ViewModel = new GridViewModel(); 
			ViewModel.IsGridVisible = false;
			ViewModel.InitializeViewModel();
			// Clearing first stops a second call from adding every column twice.
			Grid.Columns.Clear();

			// The role is fixed to Installer here instead of being read from the session.
			var works = await App.WELVEBEXApp.LocalDatabase.GetWorks(Role.Installer, false);

            foreach (var work in works)
            {
                var crimpIds = work.Crimps.Select(x => x.ID).ToArray();
                // One call fetches inspections for all crimps of this work. The Where below then
                // keeps, for each crimp, only rows with its CrimpID.
                var inspections = await App.WELVEBEXApp.LocalDatabase.GetInspectionsByCrimpIDs(crimpIds);

                foreach (var crimp in work.Crimps)
                {
                    var inspectionsForCrimp = DB2ModelInspectionTranslator.Translate(inspections.Where(x => x.CrimpID == crimp.ID).ToList());
                    var crimpViewModel = DB2ModelCrimpTranslator.Translate(crimp, inspectionsForCrimp);
                    // Job and site come from the work, so all crimps of one work carry the same
                    // values.
                    crimpViewModel.JobID = work.WorkData.JobID;
                    crimpViewModel.JobName = work.WorkData.JobName;
                    crimpViewModel.SiteID = work.WorkData.SiteID;
                    crimpViewModel.SiteName = work.WorkData.SiteName;
                    ViewModel.Crimps.Add(crimpViewModel);
                }
            }

			// Setting null before the new model detaches bindings from the previous context before
			// the fresh one is attached.
			BindingContext = null;
			BindingContext = ViewModel;

			// Runs after binding so the decision uses the filled Crimps list.
			HideOrShowGrid();

            // Rows with equal JobSiteGroupValue are gathered under one group, since grouping uses
            // the exact value.
            Grid.Columns.Add(new TextColumn
                                    {
                                        FieldName = "JobSiteGroupValue", 
                                        Caption = CrossLocalization.Current["captionSite"], 
                                        IsGrouped = true,
                                        GroupInterval = ColumnGroupInterval.Value
                                    });

            // The size column is added on every device type, unlike in the inspector grid.
            Grid.Columns.Add(new NumberColumn
                                    {
                                        FieldName = "ConnectorSize",
                                        Caption = CrossLocalization.Current["captionSize"],
                                       
                                        Width = 5000,
                                        ContentAlignment = ColumnContentAlignment.Center
                                    });

		    // Shows the current culture's short date and short time on separate lines.
		    Grid.Columns.Add(new TextColumn
		                         {
		                             FieldName = "CrimpDateLbl", Caption = CrossLocalization.Current["captionDate"],
		                             Width = 8000,
		                             DisplayFormat = "{0:d}\r\n{0:t}", ContentAlignment = ColumnContentAlignment.Center
		                         });


            Grid.Columns.Add(new TextColumn
                                    {
                                        FieldName = "Location", Caption = CrossLocalization.Current["captionLocation"],
                                        Width = 12000,
                                        ContentAlignment = ColumnContentAlignment.Center
                                    });

		    // Torque is shown as a bare number, sorted with the grid's default mode.
		    Grid.Columns.Add(new NumberColumn
		                         {
		                             FieldName = "TorqueWithoutUnit", Caption = CrossLocalization.Current["captionTorque"],
		                             Width = 5000,
		                             ContentAlignment = ColumnContentAlignment.Center,
		                             SortMode = ColumnSortMode.Default
		                         });
		}
	}
}
