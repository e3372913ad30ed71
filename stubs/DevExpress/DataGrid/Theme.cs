// Part of the replacement for the grid library's core: grid themes (fonts and colours of the
// grid, its captions and cells) and the theme manager that repaints every live grid.
using System;
using System.Collections.Generic;
using DevExpress.Mobile.Core.Themes;
using Xamarin.Forms;

namespace DevExpress.Mobile.DataGrid {
	public class ThemeFontAttributes {
		public ThemeFontAttributes(string fontFamily, double size, FontAttributes attributes, Color color) {
			FontFamily = fontFamily;
			Size = size;
			Attributes = attributes;
			Color = color;
		}
		public string FontFamily { get; }
		public double Size { get; }
		public FontAttributes Attributes { get; }
		public Color Color { get; }
		public Font FontObject { get { return Font.OfSize(FontFamily, Size).WithAttributes(Attributes); } }
		internal void ApplyTo(Label label) {
			label.FontFamily = FontFamily;
			label.FontSize = Size;
			label.FontAttributes = Attributes;
		}
	}
}
namespace DevExpress.Mobile.DataGrid.Theme {
	public interface IThemeChangingHandler {
		void OnThemeChanged();
	}
	public static class ThemeNames {
		public const string Light = "Light";
		public const string Dark = "Dark";
	}
	public class GridControlCustomizer {
		public Color BackgroundColor { get; set; }
	}
	public class HeaderCustomizer {
		public ThemeFontAttributes Font { get; set; }
		public Color BackgroundColor { get; set; }
	}
	public class CellCustomizer {
		public ThemeFontAttributes Font { get; set; }
		public Color SelectionColor { get; set; }
		public Color SelectionFontColor { get; set; }
		/// <summary>
		/// Background for cells that match a search.
		/// </summary>
		public Color HighlightColor { get; set; }
	}
	public class GridTheme {
		internal GridTheme(bool dark) {
			Color fore = dark ? Color.White : Color.Black;
			GridControlCustomizer.BackgroundColor = dark ? Color.FromHex("212121") : Color.White;
			HeaderCustomizer.Font = new ThemeFontAttributes(null, 14, FontAttributes.Bold, fore);
			HeaderCustomizer.BackgroundColor = dark ? Color.FromHex("303030") : Color.FromHex("F0F0F0");
			CellCustomizer.Font = new ThemeFontAttributes(null, 14, FontAttributes.None, fore);
			CellCustomizer.SelectionColor = dark ? Color.FromHex("1E4E79") : Color.FromHex("CDE8FF");
			CellCustomizer.SelectionFontColor = fore;
			CellCustomizer.HighlightColor = dark ? Color.FromHex("7A6A00") : Color.Yellow;
		}
		public GridControlCustomizer GridControlCustomizer { get; } = new GridControlCustomizer();
		public HeaderCustomizer HeaderCustomizer { get; } = new HeaderCustomizer();
		public CellCustomizer CellCustomizer { get; } = new CellCustomizer();
	}
	/// <summary>
	/// Each theme name has its own GridTheme, so changes made to Theme stay with the current name.
	/// Handlers (every grid among them) are held weakly and told of every change.
	/// </summary>
	public static class ThemeManager {
		static readonly Dictionary<string, GridTheme> themes = new Dictionary<string, GridTheme>();
		static readonly WeakHandlers<IThemeChangingHandler> handlers = new WeakHandlers<IThemeChangingHandler>();
		static string themeName = ThemeNames.Light;

		public static string ThemeName {
			get { return themeName; }
			set {
				themeName = value;
				RefreshTheme();
			}
		}
		public static GridTheme Theme {
			get {
				lock(themes) {
					GridTheme theme;
					if(!themes.TryGetValue(themeName, out theme))
						themes.Add(themeName, theme = new GridTheme(themeName == ThemeNames.Dark));
					return theme;
				}
			}
		}
		public static void AddThemeChangedHandler(IThemeChangingHandler handler) {
			handlers.Add(handler);
		}
		/// <summary>
		/// Repaints every live grid with the current theme; each grid raises CustomizeCell again.
		/// </summary>
		public static void RefreshTheme() {
			foreach(var handler in handlers.Alive())
				handler.OnThemeChanged();
		}
	}
}
namespace DevExpress.Mobile.Core.Themes {
	/// <summary>
	/// Handlers held weakly, so that a view that registers one is not kept alive by it.
	/// </summary>
	class WeakHandlers<T> where T : class {
		readonly List<WeakReference<T>> references = new List<WeakReference<T>>();
		public void Add(T handler) {
			lock(references)
				references.Add(new WeakReference<T>(handler));
		}
		/// <summary>
		/// The handlers still alive; the others are dropped.
		/// </summary>
		public List<T> Alive() {
			var alive = new List<T>();
			lock(references) {
				references.RemoveAll(reference => {
					T handler;
					if(!reference.TryGetTarget(out handler))
						return true;
					alive.Add(handler);
					return false;
				});
			}
			return alive;
		}
	}
}
