/*
 * Describes one inspection of a crimp: an optional approval decision, a comment, a user and a
 * creation time, with localized status text for display. A null IsApproved means no decision yet.
 * Reading InspectionStatus also sets InspectionColor from the application resources, so the colour
 * matches the status only after that text has been read.
 */
using Plugin.Localization;
using System;
using Xamarin.Forms;

namespace WELVEBEX.ViewModel
{
    public class InspectionViewModel : BaseViewModel
    {
        public String Comment { get; set; }

        public Nullable<bool> IsApproved { get; set; }

        /// <summary>
        /// Default colour used until InspectionStatus is read; the InspectionColor setter raises no
        /// PropertyChanged.
        /// </summary>
        Color _inspectionColor = Color.FromHex("#5BC096");

        public string InspectionStatus
        {
            get
            {
                string result = string.Empty;
                // Approved gives the "Green_3" colour, rejected gives "Alarm_red", and no decision
                // gives "Grey_90", each paired with its localized status text.
                if (IsApproved != null)
                {
                    if (IsApproved != null && (bool)IsApproved)
                    {
                        InspectionColor = (Color)App.WELVEBEXApp.Resources["Green_3"];
                        result = CrossLocalization.Current["inspectionStatusApproved"];
                    }
                    else
                    {
                        InspectionColor = (Color)App.WELVEBEXApp.Resources["Alarm_red"];
                        result = CrossLocalization.Current["inspectionStatusRejected"];
                    }
                }
                else
                {
                    InspectionColor = (Color)App.WELVEBEXApp.Resources["Grey_90"];
                    result = CrossLocalization.Current["inspectionStatusEmpty"];
                }
                return result;
            }
        }

        public string UserName { get; set; }

        public DateTime Created { get; set; }
        
        public string Status
        {
            get
            {
                // Appends the localized status directly to Created.ToString(), which uses the
                // current culture, with no separator between them.
                if (IsApproved == null)
                    return Created.ToString() + CrossLocalization.Current["inspectionStatusEmpty"];
                else
                    return Created.ToString() +
                           ((bool)IsApproved ?
                                CrossLocalization.Current["inspectionStatusApproved"] :
                                CrossLocalization.Current["inspectionStatusRejected"]);
            }
        }

        public string CommentDetails
        {
            get
            {
                // Falls back to the localized "noComment" text when the comment is null, empty or
                // whitespace.
                if (!String.IsNullOrWhiteSpace(Comment))
                    return Comment;

                return CrossLocalization.Current["noComment"];
            }
        }

        public Color InspectionColor
        {
            get
            {
                return _inspectionColor;
            }
            set
            {
                _inspectionColor = value;
            }
        }
    }
}
