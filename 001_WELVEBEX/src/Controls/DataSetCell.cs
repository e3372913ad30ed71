/*
 * Builds a list cell whose labels are bound by property name to the item set as the cell's binding
 * context. Site, job, crimp count and date range are stacked in the left column of a four-row
 * grid, and a warning label sits in the right column beside the first three rows. Colours and font
 * sizes are set in code, and the whole grid is wrapped in a stack layout that becomes the cell's
 * view.
 */
using Xamarin.Forms;
using Plugin.Localization;

namespace WELVEBEX.Controls
{
    public class DataSetCell: ViewCell
    {
        public DataSetCell()
        {
            StackLayout stackLayoutCell = new StackLayout();
            // Four rows that size to their content, and columns split 7:3 of the width, so a
            // 300-unit cell gives 210 units to the text and 90 to the warning.
            Grid grid = new Grid
            {
                RowDefinitions =  {
                                        new RowDefinition { Height = GridLength.Auto },
                                        new RowDefinition { Height = GridLength.Auto },
                                        new RowDefinition { Height = GridLength.Auto },
                                        new RowDefinition { Height = GridLength.Auto }
                                  },
                ColumnDefinitions = {
                                        new ColumnDefinition { Width = new GridLength(7, GridUnitType.Star)},
                                        new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star)}
                                  }
            };


            // These paths are resolved against the cell's binding context, so each row item needs
            // these property names for the labels to fill.
            var siteLabel = new Label();
            siteLabel.SetBinding(Label.TextProperty, "Site");
            var jobLabel = new Label();
            jobLabel.SetBinding(Label.TextProperty, "Job");
            var crimpsLabel = new Label();
            crimpsLabel.SetBinding(Label.TextProperty, "CrimpCount");
            var dateFromLabel = new Label();
            dateFromLabel.SetBinding(Label.TextProperty, "DateFrom");
            var dateToLabel = new Label();
            dateToLabel.SetBinding(Label.TextProperty, "DateTo");
            // A text label stands where an icon would go.
            var warningImage = new Label
            {
                Text = "Warning icon",
                TextColor = Color.FromHex("#233"),
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
            };

            // The caption comes from the localization table under this key, so each language shows
            // its own wording.
            Label labelCrimps = new Label
            {
                Text = CrossLocalization.Current["lblNoOfCrimps"],
                TextColor = Color.FromHex("#233"),
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
            };

            Label labelSpace = new Label
            {
                Text = " - ",
                TextColor = Color.FromHex("#233"),
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
            };


            // Visibility follows the item, so the warning column is empty for items whose flag is
            // false.
            warningImage.SetBinding(Label.IsVisibleProperty, "IsWarningDisplayed");
            warningImage.SetBinding(Grid.RowSpanProperty, "RowSpan");

            stackLayoutCell.BackgroundColor = Color.FromHex("#eee");
            // The fixed colour above is set first, and this binding sets the colour from the item
            // once its value arrives.
            stackLayoutCell.SetBinding(StackLayout.BackgroundColorProperty, "BackgroundColor");

            jobLabel.TextColor = Color.FromHex("#233");
            crimpsLabel.TextColor = Color.FromHex("#233");
            dateFromLabel.TextColor = Color.FromHex("#233");
            dateToLabel.TextColor = Color.FromHex("#233");
            siteLabel.TextColor = Color.FromHex("#223");

            siteLabel.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
            jobLabel.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
            crimpsLabel.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
            dateFromLabel.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
            dateToLabel.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));

            // Children.Add(view, column, row), so site goes in column 0, row 0 and job in row 1.
            grid.Children.Add(siteLabel, 0, 0);
            grid.Children.Add(jobLabel, 0, 1);

            StackLayout stackLayoutCrimps = new StackLayout
            {
                Orientation = StackOrientation.Horizontal
            };

            stackLayoutCrimps.Children.Add(labelCrimps);
            stackLayoutCrimps.Children.Add(crimpsLabel);

            grid.Children.Add(stackLayoutCrimps, 0, 2);


            StackLayout stackLayoutDates = new StackLayout
            {
                Orientation = StackOrientation.Horizontal
            };

            stackLayoutDates.Children.Add(dateFromLabel);
            stackLayoutDates.Children.Add(labelSpace);
            stackLayoutDates.Children.Add(dateToLabel);

            grid.Children.Add(stackLayoutDates, 0, 3);

            // Children.Add(view, left, right, top, bottom) with 1, 2, 0, 3 places the warning in
            // column 1 across rows 0 to 2.
            grid.Children.Add(warningImage, 1, 2, 0, 3);

            stackLayoutCell.Children.Add(grid);
            // Assigning View makes the outer stack the cell's displayed content.
            View = stackLayoutCell;
        }
    }
}
