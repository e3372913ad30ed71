/*
 * Builds a profile form from the configured profile fields, fills it with a participant fetched
 * from the web service, and sends edits back. The constructor matches each visible configured
 * field by name against the user-defined fields and the runtime properties of the service's
 * Participant type. It picks an input control from that field's type string and stores the control
 * in a dictionary keyed by field name. OnAppearing attaches the shared service completion handlers
 * and requests the participant; ParticipantReturned writes the values into the stored controls and
 * may request household members, which fill the grid. The submit handler reads the same dictionary
 * back into serialised fields, checks the required ones and sends the update, and UpdateCompleted
 * then pops the page or shows an alert.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CmgrWcfService;
using DevExpress.Mobile.DataGrid;
using Ixvirio.Cmgr.Shared.Model;
using SmartTenancy.Configuration;
using SmartTenancy.CustomRenderer;
using Xamarin.Forms;

namespace SmartTenancy
{
	public class ProfilePage : ContentPage
	{
		/// <summary>
		/// Household members grid; it is created in the constructor and gets its rows only in
		/// HouseholdParticipantsCompleted.
		/// </summary>
		GridControl grid;
		/// <summary>
		/// Maps a configured field name to the input control built for it. The constructor fills
		/// it, ParticipantReturned writes values into its controls and submitBtn_Clicked reads them
		/// back. Dictionary.Add throws on a duplicate key, so a field name that appears twice among
		/// the visible, matched configured fields stops construction.
		/// </summary>
		Dictionary<String, Object> controls = new Dictionary<string, object>();
		/// <summary>
		/// Lays out three stacked regions: a top stack for the staff-only button, a scrolling body
		/// for the field rows and the household grid, and a bottom bar for the Submit button.
		/// </summary>
		public ProfilePage()
		{
			Title = "Profile";

			StackLayout contentStack = new StackLayout { 
				VerticalOptions = LayoutOptions.Start 
			};
			StackLayout profileContent = new StackLayout 
			{
				VerticalOptions = LayoutOptions.FillAndExpand
			};
			ScrollView scrollView = new ScrollView 
			{
				VerticalOptions = LayoutOptions.StartAndExpand, 
				Content = profileContent
			};

			StackLayout submitLayout = new StackLayout { 
				Orientation = StackOrientation.Horizontal, 
				VerticalOptions = LayoutOptions.End, 
				HorizontalOptions = LayoutOptions.FillAndExpand 
			};

			StackLayout rootLayout = new StackLayout
			{
				Children = { contentStack, scrollView, submitLayout },
				BackgroundColor = Color.FromHex("#333333")
			};
			Content = rootLayout;
				
		
			//profile data fields
			if(Settings.IsStaff)
			{
				DeepButton contactLogsButton = new DeepButton { Margin = new Thickness(5, 5, 5, 0), Text = "Contact's Logs" };
				contactLogsButton.Clicked += ContactBtn_Clicked;
				contentStack.Children.Add(contactLogsButton);
			}

			// Every property of the service Participant type becomes a candidate field. The
			// property type's short Name is what the switch below compares against.
			var Properties = typeof(schemas.ixvirio.co.uk._2010._01.cmgr.participants.Participant).GetRuntimeProperties();

			List<PropertyField> managedFields;
			managedFields = new List<PropertyField>();
			// User-defined fields go in first. Because the lookup below keeps the last match, a
			// runtime property with the same name as a user-defined field replaces it.
			managedFields.AddRange(Settings.UserDefinedFields);

			foreach (var property in Properties)
			{
				// Type holds the short reflection name, for example "String" or "DateTime". A
				// nullable property gives "Nullable`1", which matches no case in the switch.
				managedFields.Add(new PropertyField { Name = property.Name, Type = property.PropertyType.Name });
			}

			// Only the first visible row gets the extra top padding of 10.
			Boolean firstrun = true;
			foreach (var field in Settings.Configuration.profileMenuItem.profileFields)
			{
				
				// Hidden fields get no row and no control, so they are never loaded from the
				// participant or submitted.
				if (field.visible == true)
				{
					StackLayout fieldRow = new StackLayout();
					fieldRow.Orientation = StackOrientation.Horizontal;
					fieldRow.VerticalOptions = LayoutOptions.StartAndExpand;
					if (firstrun)
					{
						fieldRow.Padding = new Thickness(5, 10, 0, 0);
						firstrun = false;
					}
					else
					{
						fieldRow.Padding = new Thickness(5, 0, 0, 0);
					}
					// Required fields get a red asterisk after the label. Their label is narrowed
					// to 138 from 150 to leave room for it.
					if (field.required == true)
					{
						fieldRow.Children.Add(new DeepLabel { Text = field.displayName, WidthRequest = 138 });
						fieldRow.Children.Add(new DeepLabel { Text = "*", TextColor = Color.Red });
					}
					else
					{
						fieldRow.Children.Add(new DeepLabel { Text = field.displayName, WidthRequest = 150 });
					}
					PropertyField pf = null;

					
					// The scan does not stop at a match, so when two candidates share a name the
					// later one is used.
					foreach (PropertyField f in managedFields)
					{
						if (f.Name == field.fieldName)
						{
							pf = f;
						}
					}

					// A configured field with no matching candidate is skipped. Its row, which
					// already holds a label, is never added to the page, and it gets no control.
					if(pf == null)
					{
						continue;
					}


					// The control is chosen from the type string. Text and user-defined types get
					// an entry, dates a date picker, Boolean a switch, and the listed enumeration
					// names a picker. A type that matches no case leaves the row with only its
					// label, but the row is still added to the page and the field gets no control.
					switch (pf.Type)
					{
						case "String":
						case "Ixvirio.Cmgr.Shared.Model.Participant+UserDefinedText":
						case "Ixvirio.Cmgr.Shared.Model.Participant+UserDefinedInteger":
						case "Ixvirio.Cmgr.Shared.Model.Participant+UserDefinedDecimal":
							// PostalAddress gets a multi-line editor 50 high in place of a
							// single-line entry; both are read back as text.
							if (field.fieldName == "PostalAddress")
							{
								DeepEditor address = new DeepEditor
								{
									HorizontalOptions = LayoutOptions.FillAndExpand,
									VerticalOptions = LayoutOptions.StartAndExpand,
									Margin = new Thickness(0.0, 0.0, 5.0, 0.0),
									HeightRequest = 50.0
								};
								// A control is disabled only when the field is configured as not
								// enabled and the user is not staff, so staff can edit every
								// field.
								if (field.enabled == false && Settings.IsStaff==false)
								{
									address.IsEnabled = false;
								}
								fieldRow.Children.Add(address);
								controls.Add(field.fieldName, address);
							}
							else
							{
								DeepEntry deepEntry = new DeepEntry
								{
									HorizontalOptions = LayoutOptions.FillAndExpand,
									VerticalOptions = LayoutOptions.StartAndExpand,
									Margin = new Thickness(0.0, 0.0, 5.0, 0.0)
								};
								// Numeric user-defined types only change the keyboard. The entry
								// still holds free text, and submit sends it as a String.
								if (pf.Type == "Ixvirio.Cmgr.Shared.Model.Participant+UserDefinedInteger" || pf.Type == "Ixvirio.Cmgr.Shared.Model.Participant+UserDefinedDecimal")
								{
									deepEntry.Keyboard = Keyboard.Numeric; 
								}
								if (field.enabled == false && Settings.IsStaff == false)
								{
									deepEntry.IsEnabled = false;
								}
								fieldRow.Children.Add(deepEntry);
								controls.Add(field.fieldName, deepEntry);
							}
							break;
						case "DateTime":
						case "Ixvirio.Cmgr.Shared.Model.Participant+UserDefinedDateTime":
							DeepDatePicker deepDatePicker = new DeepDatePicker
							{
								HorizontalOptions = LayoutOptions.FillAndExpand,
								VerticalOptions = LayoutOptions.StartAndExpand,
								Margin = new Thickness(0.0, 0.0, 5.0, 0.0)
							};
							if (field.enabled == false && Settings.IsStaff == false)
							{
								deepDatePicker.IsEnabled = false;
							}
							fieldRow.Children.Add(deepDatePicker);
							controls.Add(field.fieldName, deepDatePicker);
							break;
						case "Boolean":
							Switch booleanSwitch = new Switch
							{
								HorizontalOptions = LayoutOptions.CenterAndExpand,
								VerticalOptions = LayoutOptions.StartAndExpand,
								Margin = new Thickness(0.0, 0.0, 5.0, 0.0)
							};
							// This replaces the margin set in the initializer with a right margin
							// of 10.
							booleanSwitch.Margin = new Thickness(0, 0, 10, 0);
							booleanSwitch.MinimumWidthRequest = 80;
							if (field.enabled == false && Settings.IsStaff == false)
							{
								booleanSwitch.IsEnabled = false;
							}
							fieldRow.Children.Add(booleanSwitch);
							controls.Add(field.fieldName, booleanSwitch);
							break;
						case "ParticipantTitles":

							DeepPicker deepPickerTitle = new DeepPicker
							{
								HorizontalOptions = LayoutOptions.FillAndExpand,
								VerticalOptions = LayoutOptions.StartAndExpand,
								Margin = new Thickness(0.0, 0.0, 5.0, 0.0)
							};
							if (field.enabled == false && Settings.IsStaff == false)
							{
								deepPickerTitle.IsEnabled = false;
							}
							// Item order matters: ParticipantReturned selects an item by its text,
							// and GetTitleIndex maps Unknown through Prof to 0 through 6 in this
							// same order.
							deepPickerTitle.Items.Add("Unknown");
							deepPickerTitle.Items.Add("Mr");
							deepPickerTitle.Items.Add("Mrs");
							deepPickerTitle.Items.Add("Miss");
							deepPickerTitle.Items.Add("Ms");
							deepPickerTitle.Items.Add("Dr");
							deepPickerTitle.Items.Add("Prof");
							fieldRow.Children.Add(deepPickerTitle);
							controls.Add(field.fieldName, deepPickerTitle);
							break;
						case "ParticipantGenders":
							DeepPicker deepPickerGender = new DeepPicker
							{
								HorizontalOptions = LayoutOptions.FillAndExpand,
								VerticalOptions = LayoutOptions.StartAndExpand,
								Margin = new Thickness(0.0, 0.0, 5.0, 0.0)
							};
							if (field.enabled == false && Settings.IsStaff == false)
							{
								deepPickerGender.IsEnabled = false;
							}
							deepPickerGender.Items.Add("Unknown");
							deepPickerGender.Items.Add("Male");
							deepPickerGender.Items.Add("Female");
							fieldRow.Children.Add(deepPickerGender);
							controls.Add(field.fieldName, deepPickerGender);
							break;
						case "ParticipantCommunicationMethods":
							DeepPicker deepPickerComms = new DeepPicker
							{
								HorizontalOptions = LayoutOptions.FillAndExpand,
								VerticalOptions = LayoutOptions.StartAndExpand,
								Margin = new Thickness(0.0, 0.0, 5.0, 0.0)
							};
							if (field.enabled == false && Settings.IsStaff == false)
							{
								deepPickerComms.IsEnabled = false;
							}
							deepPickerComms.Items.Add("None");
							deepPickerComms.Items.Add("Sms");
							deepPickerComms.Items.Add("Email");
							deepPickerComms.Items.Add("WhatsApp");
							deepPickerComms.Items.Add("SmartPhone");
							deepPickerComms.Items.Add("Broadcast");
							fieldRow.Children.Add(deepPickerComms);
							controls.Add(field.fieldName, deepPickerComms);
							break;
						case "ParticipantType":
							DeepPicker deepPickerType = new DeepPicker
							{
								HorizontalOptions = LayoutOptions.FillAndExpand,
								VerticalOptions = LayoutOptions.StartAndExpand,
								Margin = new Thickness(0.0, 0.0, 5.0, 0.0)
							};
							if (field.enabled == false && Settings.IsStaff == false)
							{
								deepPickerType.IsEnabled = false;
							}
							// "Unknown" goes at index 0, ahead of the Settings list. A picker the
							// user never touches is submitted as this first item.
							deepPickerType.Items.Add("Unknown");

							// The Settings values follow "Unknown". A loaded value that is not in
							// the list leaves the picker at index 0.
							foreach (String type in Settings.ParticipantTypes)
							{
								deepPickerType.Items.Add(type);
							}
							fieldRow.Children.Add(deepPickerType);
							controls.Add(field.fieldName, deepPickerType);
							break;
						case "Language":
							DeepPicker deepPickerLang = new DeepPicker
							{
								HorizontalOptions = LayoutOptions.FillAndExpand,
								VerticalOptions = LayoutOptions.StartAndExpand,
								Margin = new Thickness(0.0, 0.0, 5.0, 0.0)
							};
							if (field.enabled == false && Settings.IsStaff == false)
							{
								deepPickerLang.IsEnabled = false;
							}
							deepPickerLang.Items.Add("Unknown");

							foreach (String lang in Settings.Languages)
							{
								deepPickerLang.Items.Add(lang);
							}
							fieldRow.Children.Add(deepPickerLang);
							controls.Add(field.fieldName, deepPickerLang);
							break;
						case "Ethnicity":
							DeepPicker deepPickerEthnic = new DeepPicker
							{
								HorizontalOptions = LayoutOptions.FillAndExpand,
								VerticalOptions = LayoutOptions.StartAndExpand,
								Margin = new Thickness(0.0, 0.0, 5.0, 0.0)
							};
							if (field.enabled == false && Settings.IsStaff == false)
							{
								deepPickerEthnic.IsEnabled = false;
							}
							deepPickerEthnic.Items.Add("Unknown");

							foreach (String ethnic in Settings.Ethnicities)
							{
								deepPickerEthnic.Items.Add(ethnic);
							}
							fieldRow.Children.Add(deepPickerEthnic);
							controls.Add(field.fieldName, deepPickerEthnic);
							break;
						case "Disability":
							DeepPicker deepPickerDis = new DeepPicker
							{
								HorizontalOptions = LayoutOptions.FillAndExpand,
								VerticalOptions = LayoutOptions.StartAndExpand,
								Margin = new Thickness(0.0, 0.0, 5.0, 0.0)
							};
							if (field.enabled == false && Settings.IsStaff == false)
							{
								deepPickerDis.IsEnabled = false;
							}
							deepPickerDis.Items.Add("Unknown");

							foreach (String dis in Settings.Dissabilities)
							{
								deepPickerDis.Items.Add(dis);
							}
							fieldRow.Children.Add(deepPickerDis);
							controls.Add(field.fieldName, deepPickerDis);
							break;
					}
					
					profileContent.Children.Add(fieldRow);
				}
			}


			//Household Members
			profileContent.Children.Add(new Label { Text = "Household Members:" });
			// The grid is read-only: editing, deleting and the auto-filter panel are turned off.
			// Its five columns bind by field name to properties of the items returned by
			// GetHouseholdParticipants.
			grid = new GridControl();
			grid.BackgroundColor = Color.FromHex("#333333");
			grid.AllowDeleteRows = false;
			grid.AutoFilterPanelVisibility = false;
			grid.AllowEditRows = false;
			grid.Columns.Add(new TextColumn() { FieldName = "Title", Caption = "Title" });
			grid.Columns.Add(new TextColumn() { FieldName = "FirstName", Caption = "First Name" });
			grid.Columns.Add(new TextColumn() { FieldName = "LastName", Caption = "Last Name" });
			grid.Columns.Add(new TextColumn() { FieldName = "Gender", Caption = "Gender" });
			grid.Columns.Add(new TextColumn() { FieldName = "BirthDate", Caption = "Birth Date" });
			profileContent.Children.Add(grid);

			//SubmitButton
			DeepButton button = new DeepButton();
			button.VerticalOptions = LayoutOptions.FillAndExpand;
			button.HorizontalOptions = LayoutOptions.FillAndExpand;
			button.Text = "Submit";
			button.Margin = new Thickness(5, 0, 5, 5);
			// The Submit button sits in the bottom bar outside the scroll view, so it stays in
			// place while the fields scroll.
			button.Clicked += submitBtn_Clicked;
			submitLayout.Children.Add(button);


		}
		/// <summary>
		/// Handles the household request made at the end of ParticipantReturned. On error it
		/// reports through App and leaves the grid unchanged. Otherwise it copies the result into a
		/// list and binds it on the main thread, setting the selected row handle to -1.
		/// </summary>
		private void HouseholdParticipantsCompleted(object sender, GetHouseholdParticipantsCompletedEventArgs e)
		{
			if(e.Error != null)
			{
				App.Current.WebServiceError();
				return;
			}
			var list = e.Result.ToList();

			Device.BeginInvokeOnMainThread(() => {
				grid.ItemsSource = list;
				grid.SelectedRowHandle = -1;
			});
		}

		/// <summary>
		/// This handler is attached only when the user is staff. It sets the navigation page's busy
		/// flag and then pushes ContactLogsPage, casting MainPage to NavigationPage.
		/// </summary>
		void ContactBtn_Clicked(object sender, EventArgs e)
		{
			Device.BeginInvokeOnMainThread(() => {
				((NavigationPage)App.Current.MainPage).IsBusy = true;
				((NavigationPage)App.Current.MainPage).PushAsync(new ContactLogsPage());
			});
		}
		protected override void OnAppearing()
		{
			base.OnAppearing();
			// These service events are shared. The handlers are attached on each appearance and
			// detached in OnDisappearing.
			Service.CmgrWebService.WebService.GetHouseholdParticipantsCompleted += HouseholdParticipantsCompleted;
			// The handlers are attached before the request below is sent, so the completion
			// arrives at this page.
			Service.CmgrWebService.WebService.GetServiceParticipantCompleted += ParticipantReturned;
			Service.CmgrWebService.WebService.UpdateProfileCompleted += UpdateCompleted;
			// The participant is requested only when an id is set and internet is available;
			// otherwise the form keeps its empty controls.
			if (Settings.ParticipantId != Guid.Empty && App.Current.CheckForInternet())
			{
				Service.CmgrWebService.WebService.GetServiceParticipantAsync(Settings.ParticipantId);
			}
		}
		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			// Once detached, a completion that arrives after the page is hidden, such as an update
			// still in flight, is not handled by this page.
			Service.CmgrWebService.WebService.GetHouseholdParticipantsCompleted -= HouseholdParticipantsCompleted;
			Service.CmgrWebService.WebService.GetServiceParticipantCompleted -= ParticipantReturned;
			Service.CmgrWebService.WebService.UpdateProfileCompleted -= UpdateCompleted;
		}
		/// <summary>
		/// Submit Button click event handler.  Validates the fields and sends the profile update.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">Event arguments.</param>
		private void submitBtn_Clicked(object sender, EventArgs e)
		{
			//Validate fields...

			if (!App.Current.MainPage.IsBusy)
			{
				// The busy flag also guards against re-entry, so a second tap while busy does
				// nothing. It is cleared here when fields are missing, or in UpdateCompleted.
				App.Current.MainPage.IsBusy = true;
				List<String> missingFields = new List<string>();

				String firstName = "";
				String lastName = "";

				var Fields = Settings.Configuration.profileMenuItem.profileFields;

				List<ParticipantField> items;
				items = new List<ParticipantField>();

				// The walk follows the configured field order rather than the dictionary.
				// ContainsKey skips any field that got no control, whether hidden or unmatched.
				foreach (var field in Settings.Configuration.profileMenuItem.profileFields)
				{
					if (controls.ContainsKey(field.fieldName))
					{
						var control = controls[field.fieldName];

                        if (control != null)
                        {
							// Types are compared exactly, so each branch matches only its own
							// control class and not a subclass.
							if (control.GetType() == typeof(DeepEntry))
							{
								DeepEntry DeepEntry = (DeepEntry)control;
								if (DeepEntry != null)
								{
								    // Only entries and editors are checked for required values.
								    // Pickers, switches and date pickers always yield a value.
								    if (field.required == true && string.IsNullOrEmpty(DeepEntry.Text))
									{
										missingFields.Add(field.displayName);
									}
									if (field.fieldName == "FirstName")
									{
										firstName = DeepEntry.Text;
									}
									if (field.fieldName == "LastName")
									{
										lastName = DeepEntry.Text;
									}

									// Non-empty text is XML-serialised and empty text is sent as
									// it is. For example, "Smith" goes through
									// XmlSerializeToString, while an empty entry sends its raw
									// Text.
									if (!string.IsNullOrEmpty(DeepEntry.Text))
									{
										items.Add(new ParticipantField { Name = field.fieldName, Value = SerialisationHelper.XmlSerializeToString(DeepEntry.Text), Type = typeof(System.String).Name.ToString() });
									}
									else
									{
										items.Add(new ParticipantField { Name = field.fieldName, Value = DeepEntry.Text, Type = typeof(System.String).Name.ToString() });
									}
								}
							}
							else if (control.GetType() == typeof(DeepEditor))
							{
								DeepEditor DeepEditor = (DeepEditor)control;
								if (DeepEditor != null)
								{
    								// The editor branch repeats the entry logic, so PostalAddress
    								// is checked and sent as a String in the same way.
    								if (field.required == true && string.IsNullOrEmpty(DeepEditor.Text))
										{
											missingFields.Add(field.displayName);
										}
										if (field.fieldName == "FirstName")
										{
											firstName = DeepEditor.Text;
										}
										if (field.fieldName == "LastName")
										{
											lastName = DeepEditor.Text;
										}

									if (!string.IsNullOrEmpty(DeepEditor.Text))
									{
										items.Add(new ParticipantField { Name = field.fieldName, Value = SerialisationHelper.XmlSerializeToString(DeepEditor.Text), Type = typeof(System.String).Name.ToString() });
									}
									else
									{
										items.Add(new ParticipantField { Name = field.fieldName, Value = DeepEditor.Text, Type = typeof(System.String).Name.ToString() });
									}
								}
							}
							else if (control.GetType() == typeof(DeepDatePicker))
							{

								DeepDatePicker DeepDatePicker = (DeepDatePicker)control;
								if (DeepDatePicker != null)
								{
									// The date is serialised as a DateTime and tagged with the
									// type name "DateTime".
									items.Add(new ParticipantField { Name = field.fieldName, Value = SerialisationHelper.XmlSerializeToString(DeepDatePicker.Date), Type = typeof(System.DateTime).Name.ToString() });
								}
							}
							else if (control.GetType() == typeof(Switch))
							{
								Switch Switch = (Switch)control;
								if (Switch != null)
								{
									// The switch state is serialised as a Boolean and tagged
									// "Boolean".
									items.Add(new ParticipantField { Name = field.fieldName, Value = SerialisationHelper.XmlSerializeToString(Switch.IsToggled), Type = typeof(System.Boolean).Name.ToString() });
								}
							}
							else if (control.GetType() == typeof(DeepPicker))
							{
								DeepPicker DeepPicker = (DeepPicker)control;
								if (DeepPicker != null)
								{
									// An unselected picker is first set to index 0, which for
									// every picker built in the constructor is "Unknown" or
									// "None". That item's text is then sent as a String.
									if (DeepPicker.Items.Count > 0)
									{
										if (DeepPicker.SelectedIndex<0)
										{
											DeepPicker.SelectedIndex = 0;
										}
										items.Add(new ParticipantField { Name = field.fieldName, Value = SerialisationHelper.XmlSerializeToString(DeepPicker.Items[DeepPicker.SelectedIndex]), Type = typeof(System.String).Name.ToString() });
									}
									else
									{
										items.Add(new ParticipantField { Name = field.fieldName, Value = SerialisationHelper.XmlSerializeToString(DeepPicker.Items[0]), Type = typeof(System.String).Name.ToString() });
									}
								}
							}
						}
					}
				}

				// The missing display names are joined with ", " into one alert, so ["First Name",
				// "Email"] becomes "First Name, Email". Nothing is sent in this case.
				if (missingFields.Count > 0)
				{
					String displayFields = "";
					foreach (String display in missingFields)
					{
						if (String.IsNullOrEmpty(displayFields))
						{
							displayFields = display;
						}
						else
						{
							displayFields += ", " + display;
						}
					}
					App.Current.MainPage.IsBusy = false;
					DisplayAlert("Missing Fields", "You are missing these required fields " + displayFields + ". Please Fill them in and try again.", "Ok");
				}

				else
				{
					//Update the participants details
					if (App.Current.CheckForInternet())
					{
						// The update carries the fields, the participant id and the staff flag.
						// Its reply goes to UpdateCompleted, which OnAppearing attached.
						Service.CmgrWebService.WebService.UpdateProfileAsync(items.ToArray(),Settings.ParticipantId,Settings.IsStaff);
					}
				}
			}
		}

		/// <summary>
		/// On a call error, App.WebServiceError handles the reporting. On success the handler
		/// clears the busy flag and pops back to the previous page on the main thread.
		/// </summary>
		void UpdateCompleted (object sender, UpdateProfileCompletedEventArgs e)
		{
			if(e.Error != null)
			{
				App.Current.WebServiceError();
				return;
			}
			// A false result means the service refused the update rather than failing the call;
			// the page then stays open with the entries.
			if(!e.Result)
			{
				Device.BeginInvokeOnMainThread(() =>
				{
					App.Current.MainPage.IsBusy = false;
					DisplayAlert("Failed. Error:700", "Failed to updated profile, please contact support.", "Ok");
				});
				return;
			}
			Device.BeginInvokeOnMainThread(() =>
			{
				App.Current.MainPage.IsBusy = false;
				((NavigationPage)App.Current.MainPage).PopAsync();
			});
		}

		/// <summary>
		/// Receives the participant as fields, each with a name, a type and an XML-serialised
		/// value. For each field it may capture the household key value and, when a control exists
		/// under that name, deserialise the value and assign it on the main thread. After the loop
		/// it sets the title to "Last, First", clears the busy flag and may request the household
		/// members.
		/// </summary>
		void ParticipantReturned (object sender, GetServiceParticipantCompletedEventArgs e)
		{
			if(e.Error != null)
			{
				App.Current.WebServiceError();
				return;
			}

			ParticipantField[] Fields = e.Result;

			String lastname = "";
			String firstname = "";
			// Names the participant field whose value keys the household lookup.
			String householdField = Settings.Configuration.profileMenuItem.householdMembersField;
			String householdusedField = "";

			foreach (ParticipantField field in Fields)
			{
				if(householdField == field.Name)
				{
					String householdValue="";
					// The household value is deserialised by its declared type and turned into
					// text, so an Int32 value of 42 becomes "42". Types other than Decimal, Int32
					// and Boolean are read as strings.
					if(field.Type == "Decimal")
					{
						householdValue = ((decimal)SerialisationHelper.XmlDeserializeFromString(field.Value, typeof(decimal))).ToString();
					}
					else if(field.Type == "Int32")
					{
						householdValue = ((int)SerialisationHelper.XmlDeserializeFromString(field.Value, typeof(int))).ToString();
					}
					else if(field.Type == "Boolean")
					{
						householdValue = ((bool)SerialisationHelper.XmlDeserializeFromString(field.Value, typeof(bool))).ToString();
					}
					else
					{
						householdValue = (string)SerialisationHelper.XmlDeserializeFromString(field.Value, typeof(string));
					}
					householdusedField = householdValue;
				}


				if (controls.ContainsKey(field.Name))
				{
					var control = controls[field.Name];

					// The names are captured only when a control exists for them, and only these
					// feed the title. If FirstName has no control, a last name of "Smith" gives
					// the title "Smith, ".
					if (field.Name == "LastName")
					{
						lastname = (String)SerialisationHelper.XmlDeserializeFromString(field.Value,typeof(String));
					}
					if (field.Name == "FirstName")
					{
						firstname = (String)SerialisationHelper.XmlDeserializeFromString(field.Value, typeof(String));
					}
					if (control != null)
					{
						if (control.GetType() == typeof(DeepEntry))
						{
							DeepEntry DeepEntry = (DeepEntry)control;
							if(DeepEntry != null)
							{
								String value ="";
								// Decimal and Int32 values are converted to text for the entry;
								// every other type is deserialised as a string.
								if(field.Type == "Decimal")
								{
									value = ((decimal)SerialisationHelper.XmlDeserializeFromString(field.Value, typeof(decimal))).ToString();
								}
								else if(field.Type == "Int32")
								{
									value = ((int)SerialisationHelper.XmlDeserializeFromString(field.Value, typeof(int))).ToString();
								}
								else
								{
									value = (String)SerialisationHelper.XmlDeserializeFromString(field.Value, typeof(String));
								}
								// The value is worked out in the handler, and only the control
								// assignment is posted to the main thread. Each lambda captures
								// its own local value.
								Device.BeginInvokeOnMainThread(() =>
								{
									DeepEntry.Text = value;
								});
							}
						}
						else if (control.GetType() == typeof(DeepEditor))
						{
							DeepEditor deepEditor = (DeepEditor)control;
							if (deepEditor != null)
							{
								String value = "";
								if (field.Type == "Decimal")
								{
									value = ((decimal)SerialisationHelper.XmlDeserializeFromString(field.Value, typeof(decimal))).ToString();
								}
								else if (field.Type == "Int32")
								{
									value = ((int)SerialisationHelper.XmlDeserializeFromString(field.Value, typeof(int))).ToString();
								}
								else
								{
									value = (String)SerialisationHelper.XmlDeserializeFromString(field.Value, typeof(String));
								}
								Device.BeginInvokeOnMainThread(() =>
								{
									deepEditor.Text = value;
								});
							}
						}
						else if (control.GetType() == typeof(DeepDatePicker))
						{
							DeepDatePicker DeepDatePicker = (DeepDatePicker)control;
							if(DeepDatePicker!=null)
							{
								// The date picker and the switch expect the stored value to
								// deserialise as a DateTime and a Boolean, matching the type names
								// that submit sends.
								DateTime value = (DateTime)SerialisationHelper.XmlDeserializeFromString(field.Value, typeof(DateTime));
								Device.BeginInvokeOnMainThread(() =>
								{
									DeepDatePicker.Date = value;
								});
							}
						}
						else if (control.GetType() == typeof(Switch))
						{
							Switch switc = (Switch)control;
							if(switc !=null)
							{
								Boolean value = (Boolean)SerialisationHelper.XmlDeserializeFromString(field.Value, typeof(Boolean));
								Device.BeginInvokeOnMainThread(() =>
								{
									switc.IsToggled = value;
								});

							}
						}
						else if (control.GetType() == typeof(DeepPicker))
						{
							DeepPicker DeepPicker = (DeepPicker)control;
							if(DeepPicker != null)
							{
                                // The picker selects the last item whose text equals the
                                // deserialised value. With no match, index 0 is kept. If
                                // deserialising throws, index 0 is set directly.
                                try
                                {
    								Int32 value = 0;
    								for (int i = 0; i < DeepPicker.Items.Count; i++)
    								{
    									if (DeepPicker.Items[i].ToString() == (String)SerialisationHelper.XmlDeserializeFromString(field.Value, typeof(string)))
                                        {
    										value = i;
    									}
    								}
    								Device.BeginInvokeOnMainThread(() =>
    								{
    									DeepPicker.SelectedIndex = value;
    								});
    							}
    							catch (Exception)
    							{
    								DeepPicker.SelectedIndex = 0;
    							}
							}
						}
					}
				}
			}

			// The title uses "Last, First", so empty names give ", ". The busy flag is cleared
			// together with the title update.
			Device.BeginInvokeOnMainThread(()=>{
				Title = lastname +", " + firstname;

				App.Current.MainPage.IsBusy = false;
			});
			// The household request passes the field name, its text value and the participant id.
			// Its result arrives in HouseholdParticipantsCompleted.
			if(!String.IsNullOrEmpty(householdusedField) && App.Current.CheckForInternet() )
			{
				Service.CmgrWebService.WebService.GetHouseholdParticipantsAsync(householdField, householdusedField, Settings.ParticipantId);
			}

		}

		/// <summary>
		/// Maps a gender to its index in the gender picker: Unknown 0, Male 1, Female 2. Any other
		/// value falls through to 0.
		/// </summary>
		private int GetGenderIndex(ParticipantGenders gender)
		{
			switch (gender)
			{
				case ParticipantGenders.Unknown:
					return 0;
				case ParticipantGenders.Male:
					return 1;
				case ParticipantGenders.Female:
					return 2;
			}
			return 0;
		}
		/// <summary>
		/// Maps a title to its index in the title picker, in the order the items are added. For
		/// example, Dr gives 5, the sixth item. Any other value falls through to 0.
		/// </summary>
		private int GetTitleIndex(ParticipantTitles title)
		{
			switch (title)
			{
				case ParticipantTitles.Unknown:
					return 0;
				case ParticipantTitles.Mr:
					return 1;
				case ParticipantTitles.Mrs:
					return 2;
				case ParticipantTitles.Miss:
					return 3;
				case ParticipantTitles.Ms:
					return 4;
				case ParticipantTitles.Dr:
					return 5;
				case ParticipantTitles.Prof:
					return 6;
			}
			return 0;
		}
	}
}
