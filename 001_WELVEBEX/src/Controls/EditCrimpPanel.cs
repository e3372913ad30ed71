/*
 * A floating row of round buttons that switches between a lone edit button and an expanded edit
 * set. Tapping the right-hand toggle fades the select and delete buttons in or out and swaps the
 * toggle's icon between edit and cancel. Each tap updates ControlMode and raises
 * EditCrimpExecuteCommand so the host page can act. After a delete, the host calls CommitDelete or
 * CancelDelete to collapse the panel again. A lock-guarded busy flag drops taps that arrive while
 * another tap is still being handled.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

using Plugin.Localization;

namespace WELVEBEX.Controls
{
	public class EditCrimpPanel : ContentView
	{
		#region Enum

		/// <summary>
		/// Subscribers receive these values: Edit and Cancel come from the toggle button, and
		/// Select and Delete come from the two revealed buttons.
		/// </summary>
		public enum EditCommand
		{
			Edit,
			Cancel,
			Delete,
			Select
		}

		#endregion

		#region Delegate

		public delegate void EditCrimpExecuteCommandEventHandler(object sender, EditCommand cmd);

		#endregion

		#region Event

		public event EditCrimpExecuteCommandEventHandler EditCrimpExecuteCommand;
		/// <summary>
		/// Handlers run synchronously inside the click handler, so a handler that throws stops the
		/// rest of that click's work.
		/// </summary>
		protected void OnEditCrimpExecuteCommand(object sender, EditCommand cmd)
		{
			if (EditCrimpExecuteCommand != null)
				EditCrimpExecuteCommand(sender, cmd);
		}

		#endregion

		#region Enum

		/// <summary>
		/// EditVisible shows only the toggle, and Editing shows all three buttons. Deleting is set
		/// by a delete tap and lasts until the host calls CommitDelete or CancelDelete.
		/// </summary>
		public enum Mode
		{
			EditVisible,
			Editing,
			Deleting
		}

		#endregion

		#region Property

		public Mode ControlMode { get; set; }
		private Color ButtonBackgroundColor { get; set; }

		private FileImageSource editIconSource = (FileImageSource)FileImageSource.FromFile("edit.png");
		private FileImageSource cancelIconSource = (FileImageSource)FileImageSource.FromFile("edit.png");

		/// <summary>
		/// The constructor reads ButtonSize and ButtonRadius once for the grid row, the columns and
		/// the button sizes, so changing them later does not resize the layout.
		/// </summary>
		public double ButtonSize { get; set; } = 60;
		public int ButtonRadius { get; set; } = 30;

		#endregion

		#region Field

		private Button editCancelButton;

		private Button selectButton;
		private Button deleteButton;

		private Grid mainGrid;

		#endregion

		#region ctor

		public EditCrimpPanel()
		{
			ButtonBackgroundColor = Color.FromHex("#0096E0");

			ControlMode = Mode.EditVisible;

			//
			// Init Grid
			//
			mainGrid = new Grid
			{
				ColumnSpacing = 3,
				RowSpacing = 0,
                BackgroundColor = Color.Transparent,
                Margin = new Thickness(0, 0, 18, 28),
                HorizontalOptions = LayoutOptions.Center
			};

			//
			// Init Icon
			//
			editIconSource = (FileImageSource)FileImageSource.FromFile("edit.png");
			// The toggle switches between these two sources, so the cancel source must point at
			// the cancel icon.
			cancelIconSource = (FileImageSource)FileImageSource.FromFile("cancel.png");

			//
			// Setup row
			//
			mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(ButtonSize, GridUnitType.Absolute) });

			//
			// Setup column
			//
			mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(ButtonSize, GridUnitType.Absolute) });//For delete
			// Columns run left to right: delete in column 0, select in column 1 and the toggle in
			// column 2, matching the Children.Add calls below.
			mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(ButtonSize, GridUnitType.Absolute) });//For select
			mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(ButtonSize, GridUnitType.Absolute) });//For edit/cancel

			//
			// Setup control
			//

			//
			// editCancel button
			//
			editCancelButton = new Button
			{
				Text = string.Empty,
				BackgroundColor = ButtonBackgroundColor,
				BorderWidth = 0,
				BorderColor = Color.Black,
				BorderRadius = ButtonRadius,
				WidthRequest = ButtonSize,
				HeightRequest = ButtonSize,
				Image = editIconSource
			};
			editCancelButton.Clicked += EditCancelButton_Clicked;
			mainGrid.Children.Add(editCancelButton, 2, 0);


			//
			// Select button
			//
			selectButton = new Button
			{
				Text = string.Empty,
				BackgroundColor = ButtonBackgroundColor,
				BorderWidth = 0,
				BorderColor = Color.Black,
				BorderRadius = ButtonRadius,
				WidthRequest = ButtonSize,
				HeightRequest = ButtonSize,
				Image = (FileImageSource)FileImageSource.FromFile("select.png")
			};
			selectButton.Clicked += SelectButton_Clicked;
			mainGrid.Children.Add(selectButton, 1, 0);

			//
			// Delete button
			//
			deleteButton = new Button
			{
				Text = string.Empty,
				BackgroundColor = ButtonBackgroundColor,
				BorderWidth = 0,
				BorderColor = Color.Black,
				BorderRadius = ButtonRadius,
				WidthRequest = ButtonSize,
				HeightRequest = ButtonSize,
				Image = (FileImageSource)FileImageSource.FromFile("delete.png")
			};
			deleteButton.Clicked += DeleteButton_Clicked;
			mainGrid.Children.Add(deleteButton, 0, 0);

			//
			// Set default 
			//
			editCancelButton.IsVisible = true;
			// The revealed buttons start both hidden and fully transparent, so showing them needs
			// both IsVisible and a fade to opacity 1.
			deleteButton.IsVisible = false;
			selectButton.IsVisible = false;

			editCancelButton.Opacity = 1;
			deleteButton.Opacity = 0;
			selectButton.Opacity = 0;

			this.Content = mainGrid;
		}

		#endregion

		#region Method

		#region Control Method

		#region Public

		/// <summary>
		/// Commit delete operation
		/// </summary>
		public async Task CommitDelete()
		{
			// The panel never learns whether a delete succeeded, so the host must call this or
			// CancelDelete to leave Deleting mode. Both collapse the panel the same way.
			ControlMode = Mode.EditVisible;
			await GotoEditVisibleMode();
		}

		/// <summary>
		/// Cancel delete operation
		/// </summary>
		public async Task CancelDelete()
		{
			ControlMode = Mode.EditVisible;
			await GotoEditVisibleMode();
		}

		#endregion

		#region Private

		private object syncObject = new object();
		/// <summary>
		/// Each click handler sets this flag under the lock and clears it in finally. In the async
		/// handlers it stays set across the awaited fades, about 600 ms, so taps during the
		/// animation are ignored.
		/// </summary>
		private volatile bool IsBussy = false;

		private void DeleteButton_Clicked(object sender, EventArgs e)
		{
			lock (syncObject)
			{
				if (IsBussy)
				{
					return;
				}
				else
				{
					IsBussy = true;
				}
			}
			try
			{
				//Call handle
				ControlMode = Mode.Deleting;
				// A delete tap only changes the mode and notifies the host. The buttons stay shown
				// until the host collapses the panel.
				this.OnEditCrimpExecuteCommand(sender, EditCommand.Delete);
			}
			catch (Exception ex)
			{

				throw ex;
			}
			finally
			{
				IsBussy = false;
			}
		}

		private async void CancelButton_Clicked(object sender, EventArgs e)
		{
			lock (syncObject)
			{
				if (IsBussy)
				{
					return;
				}
				else
				{
					IsBussy = true;
				}
			}
			try
			{
				// The mode changes and the host is notified before the collapse animation starts,
				// so handlers see EditVisible already.
				ControlMode = Mode.EditVisible;
				this.OnEditCrimpExecuteCommand(sender, EditCommand.Cancel);
				await GotoEditVisibleMode();
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				IsBussy = false;
			}
		}

		private void SelectButton_Clicked(object sender, EventArgs e)
		{
			lock (syncObject)
			{
				if (IsBussy)
				{
					return;
				}
				else
				{
					IsBussy = true;
				}
			}

			try
			{
				//Calll Handler
                this.OnEditCrimpExecuteCommand(sender, EditCommand.Select);
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				IsBussy = false;
			}
		}

		private async void EditCancelButton_Clicked(object sender, EventArgs e)
		{
			lock (syncObject)
			{
				if (IsBussy)
				{
					return;
				}
				else
				{
					IsBussy = true;
				}
			}

			try
			{
				// Only Editing counts as cancel. In EditVisible or Deleting a tap raises Edit. For
				// example, after a delete tap the mode is Deleting, so the next toggle tap raises
				// Edit rather than Cancel.
				if (ControlMode == Mode.Editing)
				{
					//cancel edit
					ControlMode = Mode.EditVisible;

					//Call for cancel editing
					this.OnEditCrimpExecuteCommand(sender, EditCommand.Cancel);

					await GotoEditVisibleMode();
				}
				else
				{
					//Edit
					ControlMode = Mode.Editing;

					//call handler
					this.OnEditCrimpExecuteCommand(sender, EditCommand.Edit);

					//Goto mode
					await GotoEditingMode();
				}
			}
			catch (Exception ex)
			{

				throw ex;
			}
			finally
			{
				IsBussy = false;
			}
		}


		/// <summary>
		/// Hiển thị ra button
		/// </summary>
		private async Task GotoEditingMode()
		{
			// Visibility is set first because a hidden button stays unseen even at opacity 1. The
			// fades run one after another, select first, then delete.
			deleteButton.IsVisible = true;
			selectButton.IsVisible = true;
			editCancelButton.Image = cancelIconSource;

			await ShowButton(selectButton);
			await ShowButton(deleteButton);
		}

		/// <summary>
		/// Cuộn button
		/// </summary>
		private async Task GotoEditVisibleMode()
		{
			// The fades run in the opposite order from GotoEditingMode. IsVisible is cleared only
			// after both finish, so the buttons visibly fade out instead of vanishing.
			await HideButton(deleteButton);
			await HideButton(selectButton);
			editCancelButton.Image = editIconSource;

			deleteButton.IsVisible = false;
			selectButton.IsVisible = false;
		}

		#endregion

		#endregion

		#region Animation Method

		private Task<bool> ShowButton(Button bt)
		{
			// A 300 ms linear fade. ShowButton and HideButton differ only in the target opacity.
			return bt.FadeTo(1, 300, Easing.Linear);
		}

		private Task<bool> HideButton(Button bt)
		{
			return bt.FadeTo(0, 300, Easing.Linear);
		}

		#endregion

		#endregion
	}
}
