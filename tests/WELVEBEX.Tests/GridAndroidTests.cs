/*
 * Drives the app's grid layer on the started Android head. Most tests open the installer's main
 * page with crimps seeded into a fresh work (MainGrid), or push a page of their own through the
 * app's navigation (Push). They then read the native views behind the elements through the
 * renderers. Touches are built as motion events on a shared event clock and dispatched through the
 * activity. Element and view access runs on the main thread through On, and Until polls for state
 * that settles later.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Android.Graphics.Drawables;
using Android.Text;
using DevExpress.Mobile.Core;
using DevExpress.Mobile.DataGrid;
using DevExpress.Mobile.DataGrid.Android;
using DevExpress.Mobile.DataGrid.Internal;
using DevExpress.Mobile.DataGrid.Services;
using DevExpress.Mobile.DataGrid.Theme;
using WELVEBEX.Controls;
using WELVEBEX.Data;
using WELVEBEX.Droid.Controls;
using WELVEBEX.Model.Sqlite;
using WELVEBEX.ViewModel;
using WELVEBEX.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using Act = Android.Views.MotionEventActions;
using AView = Android.Views.View;
using Context = Android.Content.Context;
using MotionEvent = Android.Views.MotionEvent;
using Platform = Xamarin.Forms.Platform.Android.Platform;
using PopupMenu = Android.Widget.PopupMenu;
using RadioButton = Android.Widget.RadioButton;
using Resource = DevExpress.Mobile.DataGrid.Android.Resource;

namespace WELVEBEX.Tests
{
    /// <summary>
    /// The grid's Android layer (003's entry renderers, 004, 005) as the started head joins it: its renderers on the
    /// app's pages (and on a page pushed through the app's navigation for the elements the app never shows), its
    /// services from GlobalServices, touches through the activity.
    /// </summary>
    [Collection(AppCollection.Name)]
    public class GridAndroidTests
    {
        /// <summary>
        /// Event time of touches in milliseconds. Every stroke or sequence moves it 10 s on, so
        /// separate touches lie far apart in event time and one never counts as the second tap of
        /// another.
        /// </summary>
        static long clock = 1000000;
        readonly AppHost host;

        public GridAndroidTests(AppHost host)
        {
            this.host = host;
        }

        [Fact]
        public void TextBoxesDrawABottomLineThatFollowsFocusAndColourAndCapTheirText()
        {
            // The torque entry of the crimp details a tap on a crimp opens: no padding, focus leaves its line alone, an
            // invalid torque on closing draws it red.
            var (main, grid) = MainGrid(new Crimp { Location = Unique(), IsGood = true });
            // A tap on the first row opens the crimp details popup, which Until waits for.
            Tap(On(() => Row(grid, 0)));
            Assert.True(Until(() => main.FindByName<ContentView>("crimpDetailsPopupView").IsVisible));
            var details = On(() => main.FindByName<CrimpDetailsView>("crimpDetailsView"));
            var torque = On(() => details.FindByName<TorqueEntry>("entryCrimpTorque"));
            var edit = On(() => ((TorqueEntryRenderer)Platform.GetRenderer(torque)).Control);
            // The torque entry has no padding and a 1 px gray line, and focusing it leaves the
            // line unchanged.
            Assert.Equal(new[] { 0, 0, 0, 0 }, Padding(edit));
            Assert.Equal((1, Argb(Color.Gray)), Line(edit));
            On(() => torque.Focus());
            Assert.Equal((1, Argb(Color.Gray)), Line(edit));
            On(() =>
            {
                torque.Text = "12..5";
                AppHost.Descendants(details).OfType<Button>().First(b => b.Text == "Close").SendClicked();
            });
            Assert.True(Until(() => Line(edit) == (2, Argb(Color.Red))));

            // The access code box the download asks for on the main page takes 50 characters at most.
            var panel = new Views.ActionPanels.AccessCodeActionPanel(NextPage.Download);
            Push(panel);
            var code = On(() => AppHost.Descendants(panel).OfType<MobTextBoxEntry>().Single(e => e.IsPassword));
            // Text set on the native edit reaches the element cut to 50 characters, so 60
            // characters keep 50.
            On(() => ((MobTextBoxEntryRenderer)Platform.GetRenderer(code)).Control.Text = new string('7', 60));
            Assert.Equal(50, On(() => code.Text.Length));

            // The login page's boxes: 30 px padding, a 1 px line, 2 px while focused, 2 px in the colour of a failed
            // sign-in.
            host.Run(async () => { await AppHost.App.ResetApplication(); return 0; });
            // ResetApplication brings the app back to its login panel, where the user name box is
            // looked up.
            var login = host.Launcher.WaitForPage<LoginActionPanel>();
            var box = On(() => login.FindByName<MobTextBox>("mtxUserNameMob"));
            var entry = On(() => AppHost.Descendants(box).OfType<MobTextBoxEntry>().Single());
            edit = On(() => ((MobTextBoxEntryRenderer)Platform.GetRenderer(entry)).Control);
            Assert.Equal(new[] { 30, 30, 30, 30 }, Padding(edit));
            // The shape layer is inset by -2 on the left, top and right and by 2 at the bottom.
            // This pushes three of its strokes outside the view, so only the bottom one shows.
            var layers = (LayerDrawable)edit.Background;
            Assert.Equal(new[] { -2, -2, -2, 2 }, new[] { layers.GetLayerInsetLeft(0), layers.GetLayerInsetTop(0), layers.GetLayerInsetRight(0), layers.GetLayerInsetBottom(0) });
            Assert.Equal((1, Argb(Color.Gray)), Line(edit));
            On(() => entry.Focus());
            Assert.Equal((2, Argb(Color.Gray)), Line(edit));
            On(() => entry.Unfocus());
            Assert.Equal((1, Argb(Color.Gray)), Line(edit));
            // A LineColor set on the box overrides the unfocused look: the line turns 2 px and red
            // without focus.
            On(() => box.LineColor = Color.Red);
            Assert.Equal((2, Argb(Color.Red)), Line(edit));
        }

        [Fact]
        public void HyperlinkShowsItsTextAsALinkThatOpensItsValueUnlessTheValueIsTheNullValue()
        {
            host.StartSignedIn(Role.Installer);
            // The link shows its Text while EditValue is the address it opens.
            var link = new HyperlinkEdit { EditValue = "https://example.com/manual", Text = "Manual", HeightRequest = 60 };
            // EditValue is built as a new string equal to NullValue, so the null value check must
            // compare by content, not by reference.
            var none = new HyperlinkEdit { EditValue = new string("none".ToCharArray()), NullValue = "none", NullText = "No link", HeightRequest = 60 };
            Push(new ContentPage { Content = new StackLayout { Children = { link, none } } });
            var text = On(() => ((DevExpress.Mobile.Core.Android.HyperlinkEditRenderer)Platform.GetRenderer(link)).Control);
            Assert.Equal("Manual", text.Text);
            Assert.Equal("https://example.com/manual", ((ISpanned)text.TextFormatted).Links.Single().URL);
            // The tap starts a view intent on the link's address, recorded in
            // Context.StartedIntents.
            Tap(link);
            var intent = Context.StartedIntents.Last();
            Assert.Equal((Android.Content.Intent.ActionView, "https://example.com/manual"), (intent.Action, intent.Data.ToString()));
            // Changing EditValue rewrites the URL of the text's single link span.
            On(() => link.EditValue = "https://example.com/help");
            Assert.Equal("https://example.com/help", ((ISpanned)text.TextFormatted).Links.Single().URL);

            var plain = On(() => ((DevExpress.Mobile.Core.Android.HyperlinkEditRenderer)Platform.GetRenderer(none)).Control);
            Assert.Equal("No link", plain.Text);
            // The null value shows NullText and carries no link span.
            Assert.Empty(((ISpanned)plain.TextFormatted).Links);
        }

        [Fact]
        public void HeadStartsTheGridPlatformOnceAndItsServicesRunWorkThreadsScreensCulturesAndFiles()
        {
            // No crimps are needed; only the grid's renderer and the global services are checked.
            var (main, grid) = MainGrid();
            Assert.IsType<GridControlRenderer>(On(() => Platform.GetRenderer(grid)));
            var services = GlobalServices.Instance;
            var all = new object[]
            {
                services.GetService<IParallelService>(), services.GetService<IThreadFactoryService>(), services.GetService<IConsoleService>(),
                services.GetService<IEnvironmentService>(), services.GetService<IGestureRecognizerService>(), services.GetService<IVisualTreeService>(),
                services.GetService<IGridDataSourceFactoryService>(), services.GetService<IGlobalizationService>(), services.GetService<IDisplayService>(),
                services.GetService<IFileStorageService>(), services.GetService<IShellService>(), services.GetService<IPathService>()
            };
            // Every grid service must be the head's Droid implementation; a missing service fails
            // here on its null type name.
            Assert.All(all, service => Assert.StartsWith("Droid", service?.GetType().Name));
            // A second Init leaves the registered services in place: the visual tree service is
            // still the same instance.
            DevExpress.Mobile.Forms.Init();
            Assert.Same(all[5], services.GetService<IVisualTreeService>());

            int sum = 0;
            // ForEach splits 0 to 1000 into chunks of 100, sums each chunk's numbers into a local
            // total and adds the totals together: 0 + 1 + … + 999 = 999 × 1000 / 2 = 499500.
            services.GetService<IParallelService>().ForEach(0, 1000, 100, () => 0, (range, local) => local + Enumerable.Range(range.Item1, range.Item2 - range.Item1).Sum(), local => Interlocked.Add(ref sum, local));
            Assert.Equal(499500, sum);
            var ran = new bool[2];
            services.GetService<IParallelService>().Invoke(() => ran[0] = true, () => ran[1] = true);
            Assert.Equal(new[] { true, true }, ran);

            var threads = services.GetService<IThreadFactoryService>();
            int worker = 0;
            // The id read on the new thread is nonzero and differs from the test thread's own.
            var thread = threads.CreateThread(() => worker = threads.GetCurrentThreadId());
            thread.Start();
            thread.Join();
            Assert.NotEqual(0, worker);
            Assert.NotEqual(threads.GetCurrentThreadId(), worker);

            var written = new StringWriter();
            var console = Console.Out;
            // Console output is redirected to capture Print's formatted line and restored even if
            // Print throws.
            Console.SetOut(written);
            try
            {
                services.GetService<IConsoleService>().Print("{0} rows of {1}", 3, "grid");
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.Contains("3 rows of grid", written.ToString());

            var metrics = Android.App.Application.Context.Resources.DisplayMetrics;
            float density = metrics.Density;
            var locale = Java.Util.Locale.Default;
            try
            {
                // With density 2, the environment reports 320 dpi and ConvertToNativeSize turns
                // 300 into 150. The display metrics and the Java default locale are shared by the
                // whole process, so the finally block restores both.
                metrics.Density = 2;
                Assert.Equal(("Android", 320), (services.GetService<IEnvironmentService>().OperatingSystemName, services.GetService<IEnvironmentService>().ScreenDpi));
                Assert.Equal(150, services.GetService<IDisplayService>().ConvertToNativeSize(300));
                // The Java locale de_DE maps to the .NET culture de-DE.
                Java.Util.Locale.Default = new Java.Util.Locale("de_DE");
                Assert.Equal("de-DE", services.GetService<IGlobalizationService>().CurrentOSCulture.Name);
                // A locale name carrying a script suffix has no .NET culture, and CurrentOSCulture
                // lets the CultureNotFoundException through.
                Java.Util.Locale.Default = new Java.Util.Locale("sr_RS_#Latn");
                Assert.Throws<CultureNotFoundException>(() => services.GetService<IGlobalizationService>().CurrentOSCulture);
            }
            finally
            {
                metrics.Density = density;
                Java.Util.Locale.Default = locale;
            }

            var file = Path.Combine(Path.GetTempPath(), Unique() + ".xls");
            var storage = services.GetService<IFileStorageService>();
            // Three bytes written through the storage service's create stream come back as a file
            // of length 3.
            using (var stream = storage.CreateFileStream(file, DevExpress.Mobile.Core.IO.FileMode.Create, DevExpress.Mobile.Core.IO.FileAccess.Write, DevExpress.Mobile.Core.IO.FileShare.None))
                stream.Write(new byte[] { 1, 2, 3 });
            using (var stream = storage.CreateFileStream(file, DevExpress.Mobile.Core.IO.FileMode.Open, DevExpress.Mobile.Core.IO.FileAccess.Read, DevExpress.Mobile.Core.IO.FileShare.Read))
                Assert.Equal(3, stream.Length);

            // The exported file opens in the spreadsheet app.
            Assert.True(On(() => services.GetService<IShellService>().OpenFile(file, grid)));
            // OpenFile starts a view intent on the file's URI with the spreadsheet MIME type.
            var intent = Context.StartedIntents.Last();
            Assert.Equal((Android.Content.Intent.ActionView, new Uri(file).AbsoluteUri, "application/vnd.ms-excel"), (intent.Action, intent.Data.ToString(), intent.Type));
        }

        [Fact]
        public void DataTableIsAGridSourceOfItsRowsAndColumns()
        {
            host.StartSignedIn(Role.Installer);
            // A captioned string column, a read-only int column and an object column; the second
            // row's size is DBNull.
            var table = new DataTable();
            table.Columns.Add(new DataColumn("Location", typeof(string)) { Caption = "Where" });
            table.Columns.Add(new DataColumn("Size", typeof(int)) { ReadOnly = true });
            table.Columns.Add("Shape", typeof(object));
            table.Rows.Add("Pole 7", 3, null);
            table.Rows.Add("Pole 8", DBNull.Value, null);
            var grid = new GridControl { ItemsSource = table, HeightRequest = 300 };
            Push(new ContentPage { Content = grid });
            Assert.Equal(2, grid.RowCount);
            // A DBNull cell reads back as null through GetFieldValue.
            Assert.Equal(("Pole 8", null), (grid.GetRow(1).GetFieldValue("Location"), grid.GetRow(1).GetFieldValue("Size")));
            // A row's DataObject is the DataRow itself, and a handle past the last row gives null.
            Assert.Same(table.Rows[0], grid.GetRow(0).DataObject);
            Assert.Null(grid.GetRow(2));
            var texts = On(() => AppHost.Descendants(grid).OfType<LabelControl>().Select(label => label.LabelText).ToList());
            // Labels in tree order. First the headers: Location's caption "Where", then "Size".
            // Then each row's location and size, with the DBNull size shown as an empty string.
            // The object column shows no label.
            Assert.Equal(new[] { "Where", "Size", "Pole 7", "3", "Pole 8", "" }, texts);
            // A plain list of ints is no source the factory can make, so it returns null.
            Assert.Null(GlobalServices.Instance.GetService<IGridDataSourceFactoryService>().TryCreateDataSource(new List<int>()));
        }

        [Fact]
        public void GridRenderersJoinTheNativeTreeFindAndHideRowsAndLeaveWithThePage()
        {
            var (main, grid) = MainGrid(new Crimp { Location = Unique(), IsGood = true });
            var tree = GlobalServices.Instance.GetService<IVisualTreeService>();
            var row = On(() => Row(grid, 0));
            var renderer = On(() => Platform.GetRenderer(row));
            // The grid counts as loaded and its native view is attached to the window.
            Assert.True(grid.IsLoadedInVisualTree);
            Assert.True(On(() => Platform.GetRenderer(grid).View.IsAttachedToWindow));
            // FindNativeContent gives a row's renderer; GetNativeContent gives the native view of
            // any element, here the page's first label.
            Assert.Same(renderer, On(() => tree.FindNativeContent<object>(row)));
            var bar = On(() => AppHost.Descendants(main).OfType<Label>().First());
            Assert.Same(On(() => Platform.GetRenderer(bar)), On(() => tree.GetNativeContent<AView>(bar)));

            // A crimp added to the grid's list adds a row to the native tree, which the service tells of.
            int changes = 0;
            // Adding to the grid's ObservableCollection adds a row and raises
            // NativeHierarchyChanged at least once.
            tree.NativeHierarchyChanged += (sender, e) => changes++;
            var crimps = (ObservableCollection<CrimpViewModel>)grid.ItemsSource;
            On(() => crimps.Add(new CrimpViewModel { Location = Unique(), CrimpResult = true }));
            Assert.NotEqual(0, changes);
            Assert.Equal(2, grid.RowCount);
            Assert.NotNull(On(() => tree.FindNativeContent<object>(Row(grid, 1))));

            row = On(() => Row(grid, 0));
            renderer = On(() => Platform.GetRenderer(row));
            // The row's NativeElement is its renderer, and IsHidden switches that view between
            // Invisible and Visible.
            Assert.Same(renderer, ((IVirtualRowContainerNativeAccess)row).NativeElement);
            On(() => ((IVirtualRowContainerNativeAccess)row).NativeElement.IsHidden = true);
            Assert.Equal(Android.Views.ViewStates.Invisible, renderer.View.Visibility);
            On(() => ((IVirtualRowContainerNativeAccess)row).NativeElement.IsHidden = false);
            Assert.Equal(Android.Views.ViewStates.Visible, renderer.View.Visibility);

            // Another main page replaces this one: the grid's native view leaves the window and the grid lets go of
            // its rows and its list.
            var gridRenderer = On(() => Platform.GetRenderer(grid));
            host.Run(async () => { await AppHost.App.ResetMainPage(false); return 0; });
            host.Launcher.WaitForPage(page => page is MainPage && page != main);
            Assert.False(gridRenderer.View.IsAttachedToWindow);
            // After the page is replaced, the old row is no longer found, and additions to the old
            // list no longer reach the grid, which stays at 2 rows.
            Assert.Null(On(() => tree.FindNativeContent<object>(row)));
            On(() => crimps.Add(new CrimpViewModel { Location = Unique() }));
            Assert.Equal(2, grid.RowCount);
        }

        [Fact]
        public void TouchesBecomeTapsDoubleTapsLongPressesSwipesDragsAndPinchesOfTheRegisteredViews()
        {
            var (main, grid) = MainGrid(new Crimp { Location = Unique(), IsGood = true }, new Crimp { Location = Unique(), IsGood = true });
            var taps = new List<int>();
            grid.RowTap += (sender, e) => taps.Add(e.RowHandle);
            // Taps whichever of the two rows is not selected, so the tap must raise RowTap once
            // and also move the selection.
            var row = On(() => Row(grid, grid.SelectedRowHandle == 0 ? 1 : 0));
            Tap(row);
            Assert.Equal(new[] { row.RowHandle }, taps);
            Assert.Equal(row.RowHandle, grid.SelectedRowHandle);

            var box = new BoxView { HeightRequest = 60 };
            Push(new ContentPage { Content = new StackLayout { Children = { box } } });
            var gestures = GlobalServices.Instance.GetService<IGestureRecognizerService>();
            var seen = new Recorder();
            // The box is registered for every gesture checked below; p is its centre in screen
            // pixels.
            On(() => gestures.Register(box, seen, Gesture.SingleTap | Gesture.DoubleTap | Gesture.LongTap | Gesture.SwipeLeft | Gesture.SwipeRight | Gesture.Scale | Gesture.Drag));
            var p = At(box);

            Assert.Equal("SingleTap", seen.During(() => Tap(box)));
            // Where: the touch's pixels in the view, in points.
            var native = On(() => Platform.GetRenderer(box).View);
            var location = ((TapGestureData)seen.Last).Location;
            // For example, a 420 px wide view gives X = 420 / 2 / 2.625 = 80.
            Assert.Equal(native.Width / 2.0 / 2.625, location.X, 3);
            Assert.Equal(native.Height / 2.0 / 2.625, location.Y, 3);
            long t = clock += 10000;
            // Down and up 50 ms apart, twice, 100 ms between them: the recorder sees SingleTap for
            // the first tap and DoubleTap for the second.
            Assert.Equal("SingleTap DoubleTap", seen.During(() => Send(E(t, 0, Act.Down, p), E(t, 50, Act.Up, p), E(t, 150, Act.Down, p), E(t, 200, Act.Up, p))));
            // A touch held 600 ms without moving is a long tap.
            Assert.Equal("LongTap", seen.During(() => Stroke(p, hold: 600)));
            // A 320 px move right in 8 steps, lifted at once, reports the drag's begin, moves and
            // end, then a right swipe; the recorder keeps the repeated moves once.
            Assert.Equal("Drag:DragBegin Drag:DragMove Drag:DragEnd SwipeRight", seen.During(() => Stroke(p, dx: 320, moves: 8, hold: 0)));
            t = clock += 10000;
            float x = p[0], y = p[1];
            // Two fingers: one stays, the other moves away past the pinch's minimum span.
            Assert.Equal("Scale:Began Scale:Changed Scale:Ended", seen.During(() => Send(
                E(t, 0, Act.Down, x - 50, y), E(t, 10, Act.PointerDown | (Act)(1 << 8), x - 50, y, x + 50, y),
                E(t, 20, Act.Move, x - 50, y, x + 250, y), E(t, 30, Act.Move, x - 50, y, x + 450, y), E(t, 40, Act.Move, x - 50, y, x + 500, y),
                E(t, 50, Act.PointerUp | (Act)(1 << 8), x - 50, y, x + 500, y), E(t, 60, Act.Up, x - 50, y))));

            // Unregistering the box stops every gesture, the tap included.
            On(() => gestures.Unregister(box, seen));
            Assert.Equal("", seen.During(() => Tap(box)));
            On(() => gestures.Register(box, seen, Gesture.SingleTap));
            Assert.Equal("SingleTap", seen.During(() => Tap(box)));
            // A second callback of the box, unregistered, leaves the first one its taps.
            var other = new Recorder();
            On(() => gestures.Register(box, other, Gesture.SingleTap));
            On(() => gestures.Unregister(box, other));
            Assert.Equal("SingleTap", seen.During(() => Tap(box)));
        }

        [Fact]
        public void GridScrollsByTouchAndByTheGridAndAPullAtTheTopShowsTheRefreshBar()
        {
            // Twelve crimps give the grid enough rows for its scroll view to move.
            var (main, grid) = MainGrid(Enumerable.Range(0, 12).Select(i => new Crimp { Location = Unique(), IsGood = true }).ToArray());
            var scroll = On(() => AppHost.Descendants(grid).OfType<ExtendedScrollView>().Single());
            var native = On(() => (ExtendedScrollViewRenderer)Platform.GetRenderer(scroll));
            // Dragging 400 px up from the second row scrolls the content down.
            Stroke(At(On(() => Row(grid, 1))), dy: -400, moves: 8);
            Assert.True(scroll.Offset.Y > 0);
            // ScrollTo 40 points sets the element's offset to 40 and the native ScrollY to 105,
            // which is 40 × 2.625.
            On(() => ((INativeScrollView)native).ScrollTo(new Point(0, 40), false));
            Assert.Equal((40, 105), (scroll.Offset.Y, native.ScrollY));
            // The animated scroll back to the top has reached 0 by the time the assert reads the
            // offset.
            On(() => ((INativeScrollView)native).ScrollTo(Point.Zero, true));
            Assert.Equal(0, scroll.Offset.Y);

            // A grid that offers pull-to-refresh.
            var pulled = new GridControl { IsPullToRefreshEnabled = true, ItemsSource = Enumerable.Range(0, 10).Select(i => new { Name = "Item " + i }).ToList(), HeightRequest = 500 };
            Push(new ContentPage { Content = pulled });
            var bar = On(() => AppHost.Descendants(pulled).OfType<PullToRefreshView>().Single());
            var progress = new List<int>();
            // Records every positive progress value the bar reports while it is pulled.
            bar.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(PullToRefreshView.Progress) && bar.Progress > 0)
                    progress.Add(bar.Progress);
            };
            // Pulling the first row 200 px down must raise the progress more than twice and never
            // backwards; on release the bar hides and its progress returns to 0.
            Stroke(At(On(() => Row(pulled, 0))), dy: 200, moves: 8);
            Assert.True(progress.Count > 2, string.Join(",", progress));
            Assert.Equal(progress.OrderBy(value => value), progress);
            Assert.Equal((false, 0), (bar.IsVisible, bar.Progress));

            // Torn down, the grid's renderer and its scroll view's let go of their elements.
            var pulledScroll = On(() => Platform.GetRenderer(AppHost.Descendants(pulled).OfType<ExtendedScrollView>().Single()));
            // Clearing both renderers' elements must complete without throwing.
            On(() =>
            {
                pulledScroll.SetElement(null);
                Platform.GetRenderer(pulled).SetElement(null);
            });
        }

        [Fact]
        public void CellRenderersShowTheCellsTextLookAndEditors()
        {
            var failed = new Crimp { Location = Unique(), IsGood = false };
            var (main, grid) = MainGrid(failed);
            // The failed crimp's location cell is found by its text among the grid's labels.
            var cell = On(() => AppHost.Descendants(grid).OfType<LabelControl>().Single(label => label.LabelText == failed.Location));
            var text = On(() => ((LabelControlRenderer)Platform.GetRenderer(cell)).Control);
            Assert.Equal(failed.Location, text.Text);
            // Font sizes are in points, the native text size in pixels: 13 times the density, then
            // 20 times the density once FontSize is set.
            Assert.Equal(13 * text.Resources.DisplayMetrics.Density, text.TextSize);
            On(() => cell.FontSize = 20);
            Assert.Equal(20 * text.Resources.DisplayMetrics.Density, text.TextSize);
            // The failed crimp's location is drawn in the colour FF6600.
            Assert.Equal(Argb(Color.FromHex("FF6600")), text.CurrentTextColor);
            On(() => cell.FontUnderline = true);
            // Masking with both flags shows that exactly one of underline and strike-through is
            // set after each change.
            Assert.Equal(Android.Graphics.PaintFlags.UnderlineText, text.PaintFlags & (Android.Graphics.PaintFlags.UnderlineText | Android.Graphics.PaintFlags.StrikeThruText));
            On(() =>
            {
                cell.FontUnderline = false;
                cell.FontStrikeout = true;
            });
            Assert.Equal(Android.Graphics.PaintFlags.StrikeThruText, text.PaintFlags & (Android.Graphics.PaintFlags.UnderlineText | Android.Graphics.PaintFlags.StrikeThruText));

            // A picker asked to sit at the end, with a blue font, no hint and a title.
            var picker = new PickerControl { HorizontalOptions = LayoutOptions.End, FontColor = Color.Blue, ShowHint = false, Title = "Size", HeightRequest = 40 };
            var toggle = new SwitchControl { TextOn = "Yes", TextOff = "No", HeightRequest = 40 };
            var gradient = new GradientBoxView { Color = Color.Red, Color2 = Color.Blue, HeightRequest = 40 };
            var flat = new GradientBoxView { Color = Color.Red, HeightRequest = 40 };
            var adorner = new AdornerView { HeightRequest = 40 };
            Push(new ContentPage { Content = new StackLayout { Children = { picker, toggle, gradient, flat, adorner } } });
            var edit = On(() => ((PickerControlRenderer)Platform.GetRenderer(picker)).Control);
            // The renderer turns End into right gravity on a single-line edit without padding, and
            // widens the element to FillAndExpand; with ShowHint false, the hint colour is
            // transparent.
            Assert.Equal((true, 0, Android.Views.GravityFlags.Right | Android.Views.GravityFlags.CenterVertical), (edit.IsSingleLine, Padding(edit).Sum(), edit.Gravity));
            Assert.Equal(LayoutOptions.FillAndExpand, picker.HorizontalOptions);
            Assert.Equal((Argb(Color.Blue), Argb(Color.Transparent)), (edit.CurrentTextColor, edit.CurrentHintTextColor));
            var onOff = On(() => ((SwitchControRenderer)Platform.GetRenderer(toggle)).Control);
            Assert.Equal(("Yes", "No"), (onOff.TextOn, onOff.TextOff));
            // Two colours draw a left-to-right gradient; a single colour gives a flat
            // ColorDrawable.
            var fill = (GradientDrawable)On(() => Platform.GetRenderer(gradient).View.Background);
            Assert.Equal(GradientDrawable.Orientation.LeftRight, fill.GradientOrientation);
            Assert.Equal(new[] { Argb(Color.Red), Argb(Color.Blue) }, fill.Colors);
            Assert.Equal(Argb(Color.Red), ((ColorDrawable)On(() => Platform.GetRenderer(flat).View.Background)).Color.ToArgb());
            var cover = On(() => Platform.GetRenderer(adorner).View);
            var touch = MotionEvent.Obtain(0, 0, Act.Down, 1, 1, 0);
            // The adorner's view takes touches unless InputTransparent is set.
            Assert.True(On(() => cover.OnTouchEvent(touch)));
            On(() => adorner.InputTransparent = true);
            Assert.False(On(() => cover.OnTouchEvent(touch)));
        }

        [Fact]
        public void PopupMenuShowsItsItemsInTheThemeAndAnItemsTapRunsIt()
        {
            host.StartSignedIn(Role.Installer);
            var sort = new PopupMenuItem { Caption = "Sort", IsCheckable = true };
            var group = new PopupMenuItem { Caption = "Group" };
            var menu = new PopupMenuView { HeightRequest = 40 };
            menu.Items.Add(sort);
            menu.Items.Add(group);
            Push(new ContentPage { Content = new StackLayout { Children = { menu } } });
            var renderer = On(() => (PopupMenuRenderer)Platform.GetRenderer(menu));
            // UpdateUI sets each item's checked state as the menu is built; here only Sort is
            // checked.
            renderer.UpdateUI += (sender, e) => e.State.Checked = e.Item == sort;
            int grouped = 0;
            group.Click += (sender, e) => grouped++;
            // PopupMenu.Showing lists the menus on screen; it is cleared so Single finds only this
            // one.
            PopupMenu.Showing.Clear();

            On(() => menu.Open());
            var popup = PopupMenu.Showing.Single();
            // In the light theme the menu's context uses GridThemeLight, and the renderer is its
            // anchor.
            Assert.Equal(Resource.Style.GridThemeLight, ((Android.Views.ContextThemeWrapper)popup.Context).ThemeResId);
            Assert.Same(renderer, popup.Anchor);
            var items = Enumerable.Range(0, popup.Menu.Size()).Select(popup.Menu.GetItem).ToList();
            Assert.Equal(new[] { ("Sort", true, true), ("Group", false, false) }, items.Select(item => (item.Title, item.IsCheckable, item.IsChecked)));
            // Item id 1 runs Group's Click exactly once and closes the menu.
            Assert.True(On(() => popup.Menu.PerformIdentifierAction(1, 0)));
            Assert.Equal(1, grouped);
            Assert.Empty(PopupMenu.Showing);

            try
            {
                On(() =>
                {
                    // In the dark theme the next menu uses GridThemeDark; the finally block sets
                    // the process-wide theme back to light for the tests that follow.
                    ThemeManager.ThemeName = ThemeNames.Dark;
                    menu.Open();
                });
                popup = PopupMenu.Showing.Single();
                Assert.Equal(Resource.Style.GridThemeDark, ((Android.Views.ContextThemeWrapper)popup.Context).ThemeResId);
                On(() => menu.Close());
                Assert.Empty(PopupMenu.Showing);
            }
            finally
            {
                On(() => ThemeManager.ThemeName = ThemeNames.Light);
            }
        }

        [Fact]
        public void SegmentedButtonsCheckOneSegmentBothWaysInTheThemesLook()
        {
            host.StartSignedIn(Role.Installer);
            var segments = new SegmentedButtonControl { HeightRequest = 50 };
            foreach (var text in new[] { "Day", "Week", "Month" })
                segments.Buttons.Add(new SegmentedButton { Text = text });
            Push(new ContentPage { Content = new StackLayout { Children = { segments } } });
            var group = On(() => ((DroidSegmentedButtonControlRenderer)Platform.GetRenderer(segments)).Control);
            var buttons = Enumerable.Range(0, group.ChildCount).Select(i => (RadioButton)group.GetChildAt(i)).ToList();
            Assert.Equal(new[] { "Day", "Week", "Month" }, buttons.Select(button => button.Text));
            // Each position gets its own left, middle or right background in the default theme.
            Assert.Equal(new[] { Resource.Drawable.theme_default_segment_radio_left, Resource.Drawable.theme_default_segment_radio_middle, Resource.Drawable.theme_default_segment_radio_right },
                buttons.Select(button => button.BackgroundResource));

            int changes = 0;
            segments.PropertyChanged += (sender, e) => changes += e.PropertyName == nameof(SegmentedButtonControl.CheckedButtonIndex) ? 1 : 0;
            // A tap at five sixths of the width lands in the third of three segments, checking
            // index 2 with a single change notification.
            Stroke(At(segments, 5 / 6.0));
            Assert.Equal((2, 1), (segments.CheckedButtonIndex, changes));
            // Setting the index from code checks the first radio button and unchecks the third.
            On(() => segments.CheckedButtonIndex = 0);
            Assert.Equal((buttons[0].Id, true, false), (group.CheckedRadioButtonId, buttons[0].Checked, buttons[2].Checked));

            try
            {
                On(() => ThemeManager.ThemeName = ThemeNames.Dark);
                Assert.Equal(new[] { Resource.Drawable.theme_dark_segment_radio_left, Resource.Drawable.theme_dark_segment_radio_middle, Resource.Drawable.theme_dark_segment_radio_right },
                    buttons.Select(button => button.BackgroundResource));
                // In the dark theme the checked first button and an unchecked one get different
                // text colours.
                Assert.Equal(new[] { unchecked((int)0xFF212121), unchecked((int)0xFF90CAF9) }, new[] { buttons[0].CurrentTextColor, buttons[1].CurrentTextColor });
            }
            finally
            {
                On(() => ThemeManager.ThemeName = ThemeNames.Light);
            }
        }

        // The installer's main page with a work of these crimps (the only work listed) in its grid.
        (MainPage, GridControl) MainGrid(params Crimp[] crimps)
        {
            // StartSignedIn leaves this as the only installer work; the crimps are saved under it,
            // and a restart makes the main page load them.
            var work = host.StartSignedIn(Role.Installer);
            var db = AppHost.App.LocalDatabase;
            host.Run(async () =>
            {
                foreach (var crimp in crimps)
                {
                    crimp.WorkID = work.ID;
                    crimp.Timestamp = DateTime.UtcNow;
                    await db.SaveCrimp(crimp);
                }
                return 0;
            });
            var main = host.Start().WaitForPage<MainPage>();
            var grid = On(() => AppHost.Descendants(main).OfType<GridControl>().Single());
            // Waits until the grid counts every crimp and has built its last row; with no crimps
            // only the count is checked.
            Assert.True(Until(() => grid.RowCount == crimps.Length && (crimps.Length == 0 || Row(grid, crimps.Length - 1) != null)));
            return (main, grid);
        }

        static RowContainer Row(GridControl grid, int rowHandle)
        {
            // A row not built yet gives null.
            return AppHost.Descendants(grid).OfType<RowContainer>().FirstOrDefault(row => row.RowHandle == rowHandle);
        }

        // Shows the page on top of the app's pages, through the app's navigation.
        void Push(Page page)
        {
            host.Run(async () =>
            {
                await Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(page);
                return 0;
            });
            // Returns once the pushed page is the one shown.
            host.Launcher.WaitForPage(shown => shown == page);
        }

        // Screen pixels of a point of the view (fx, fy: fractions of its width and height).
        float[] At(VisualElement view, double fx = .5, double fy = .5)
        {
            return On(() =>
            {
                var native = Platform.GetRenderer(view).View;
                var at = new int[2];
                native.GetLocationOnScreen(at);
                // GetLocationOnScreen gives the top-left corner. For example, a 200 × 80 view at
                // (100, 400) has its centre at (200, 440).
                return new[] { at[0] + (float)(native.Width * fx), at[1] + (float)(native.Height * fy) };
            });
        }

        void Tap(VisualElement view)
        {
            Stroke(At(view));
        }

        // A finger down at p, moved by (dx, dy) in steps 10 ms apart, lifted hold ms after the last step.
        void Stroke(float[] p, float dx = 0, float dy = 0, int moves = 0, int hold = 50)
        {
            // A tap (no moves, hold 50) is down at 0 ms and up at 50 ms; a stroke with 8 moves and
            // hold 0 ends at 80 ms.
            long t = clock += 10000;
            var events = new List<MotionEvent> { E(t, 0, Act.Down, p) };
            // Step i of n lies i/n of the way along; the up event lands on the full offset.
            for (int i = 1; i <= moves; i++)
                events.Add(E(t, 10 * i, Act.Move, p[0] + dx * i / moves, p[1] + dy * i / moves));
            events.Add(E(t, 10 * moves + hold, Act.Up, p[0] + dx, p[1] + dy));
            Send(events.ToArray());
        }

        // A motion event of a touch that began at down: the fingers' screen pixels as x, y pairs.
        static MotionEvent E(long down, long ms, Act action, params float[] xy)
        {
            // Two values make a single-finger event. More values are split into xs at even and ys
            // at odd positions, so (x1, y1, x2, y2) gives xs (x1, x2) and ys (y1, y2).
            if (xy.Length == 2)
                return MotionEvent.Obtain(down, down + ms, action, xy[0], xy[1], 0);
            return MotionEvent.Obtain(down, down + ms, action, xy.Where((v, i) => i % 2 == 0).ToArray(), xy.Where((v, i) => i % 2 == 1).ToArray());
        }

        void Send(params MotionEvent[] events)
        {
            On(() =>
            {
                // Dispatched through the activity, so each event reaches whichever view lies under
                // its point.
                foreach (var e in events)
                    host.Launcher.Activity.DispatchTouchEvent(e);
            });
        }

        T On<T>(Func<T> step)
        {
            // Every element and native view read or write goes through the main thread.
            return host.Launcher.RunOnMainThread(step);
        }

        void On(Action step)
        {
            host.Launcher.RunOnMainThread(step);
        }

        bool Until(Func<bool> condition)
        {
            // Polls every 20 ms for up to 10 s, then evaluates the condition once more, so a late
            // true still passes and a timeout returns false.
            for (var until = DateTime.UtcNow.AddSeconds(10); ; Thread.Sleep(20))
                if (On(condition) || DateTime.UtcNow > until)
                    return On(condition);
        }

        static string Unique()
        {
            // Eight hex characters of a new GUID keep each test's crimp locations distinct in the
            // shared database.
            return "L" + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        static int Argb(Color color)
        {
            // Colours compare as Android ARGB ints, the form the native views report.
            return color.ToAndroid().ToArgb();
        }

        static int[] Padding(AView view)
        {
            return new[] { view.PaddingStart, view.PaddingTop, view.PaddingEnd, view.PaddingBottom };
        }

        // The entry's bottom line: the stroke of its background's shape.
        static (int, int) Line(AView view)
        {
            // The first layer of the background is the shape whose stroke is the line.
            var line = (GradientDrawable)((LayerDrawable)view.Background).GetDrawable(0);
            return (line.StrokeWidth, line.StrokeColor.ToArgb());
        }

        // Records the gestures a view gets (with the state of drags and pinches), each run of one kind once.
        sealed class Recorder : IGestureRecognizerDelegate
        {
            readonly List<string> seen = new List<string>();

            /// <summary>
            /// Data of the most recent gesture, read by the tap location check.
            /// </summary>
            public GestureData Last { get; private set; }

            public bool GestureRecognized(Gesture gesture, GestureData data)
            {
                // Drag and pinch names add their state, as in Drag:DragMove. A name equal to the
                // previous one is not added again, so eight moves show as one Drag:DragMove.
                string name = gesture + (data is ScaleGestureData scale ? ":" + scale.State : data is DragGestureData drag ? ":" + drag.State : "");
                if (seen.LastOrDefault() != name)
                    seen.Add(name);
                Last = data;
                return true;
            }

            public string During(Action touch)
            {
                // Cleared before the touch, so the result holds only this touch's gestures; an
                // empty string means none arrived.
                seen.Clear();
                touch();
                return string.Join(" ", seen);
            }
        }
    }
}
