/*
 * Holds one checklist step's recorded outcome for display in an inspection history list, with the
 * step's type, section, status, text response, comment and photo count. The StepResult value
 * drives the ButtonText and ButtonStyle getters, which look up an icon string and a button Style
 * in the application resources on each read. The plain auto-properties raise no change
 * notification of their own, so a binding sees the values present when it reads them.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using ValroLio.VehicleInspection.Mobile.Controls.ListItems.Enums;
using ValroLio.VehicleInspection.Mobile.Enums;
using System.Windows.Input;

namespace ValroLio.VehicleInspection.Mobile.Controls.ListItems.Models
{
    public class HistoryCheckListItemModel : ObservableObject
    {
        public long Id { get; set; }
               
        public long StepRecordId { get; set; }

        public long StepLibraryId { get; set; }

        public int SortOrder { get; set; }

        public string Title { get; set; }

        public string? Subtitle { get; set; }

        public string? Note { get; set; }

        public StepType StepType { get; set; }

        public InspectionSection InspectionSection { get; set; }

        public CheckStatus  Status { get; set; } = CheckStatus.None;

        public string? TextResponse { get; set; }

        public string? Comment { get; set; }

        public int PhotoCount { get; set; }

        /// <summary>
        /// True only for a non-null, non-empty comment; whitespace-only text still counts as set.
        /// </summary>
        public bool IsCommentSet => !string.IsNullOrEmpty(Comment);

        /// <summary>
        /// Any positive count marks photos as present; zero or a negative value reads as none.
        /// </summary>
        public bool IsPhotoSet => PhotoCount > 0;

        public bool IsTextResponseSet => !string.IsNullOrEmpty(TextResponse);

        public StepResultType StepResult { get; set; }

        /// <summary>
        /// Stays null unless the caller assigns a command; the model never runs it.
        /// </summary>
        public ICommand? CheckListItemClickedCommand { get; set; }

        /// <summary>
        /// Maps StepResult to an application resource key and returns that resource as a string,
        /// recomputed on every read. Answer and MobileNumber share the edit icon. NoAnswer and any
        /// value not listed fall to the circle-remove icon, so a new result type shows that icon
        /// until it gets its own case.
        /// </summary>
        public string ButtonText
        {
            get
            {
                string buttonText;
                switch (StepResult)
                {
                    case StepResultType.Fail:
                        buttonText = GetResourceIcon("CloseIcon");
                        break;
                    case StepResultType.Pass:
                        buttonText = GetResourceIcon("CheckIcon");
                        break;
                    case StepResultType.Answer:
                    case StepResultType.MobileNumber:
                        buttonText = GetResourceIcon("EditIcon");
                        break;
                    case StepResultType.NoAnswer:
                    default:
                        buttonText = GetResourceIcon("CircleRemoveIcon");
                        break;
                }
                return buttonText;
            }
        }

        /// <summary>
        /// Follows the same grouping as ButtonText. Answer and MobileNumber use the completed
        /// pencil style, while NoAnswer and unlisted values use the empty pencil style.
        /// </summary>
        public Style ButtonStyle
        {
            get
            {
                Style buttonStyle;
                switch (StepResult)
                {
                    case StepResultType.Fail:
                        buttonStyle = GetResourceStyle("FailButton");
                        break;
                    case StepResultType.Pass:
                        buttonStyle = GetResourceStyle("PassButton");
                        break;
                    case StepResultType.Answer:
                    case StepResultType.MobileNumber:
                        buttonStyle = GetResourceStyle("PencilCompletedButton");
                        break;
                    case StepResultType.NoAnswer:
                    default:
                        buttonStyle = GetResourceStyle("PencilEmptyButton");
                        break;
                }
                return buttonStyle;
            }
        }

        /// <summary>
        /// True for free-text, numeric and mobile-number steps, the step types whose answer is text
        /// rather than pass or fail.
        /// </summary>
        public bool IsTextStep =>
            StepType == StepType.QuestionFreeText ||
            StepType == StepType.QuestionNumeric ||
            StepType == StepType.MobileNumber;

        /// <summary>
        /// When the key is absent, this returns a new Style targeting Button with no setters, so
        /// the button keeps its default look instead of receiving null.
        /// </summary>
        private static Style GetResourceStyle(string styleName)
        {
            Style defaultStyle = new Style(typeof(Button));
            object resource;
            if (Application.Current.Resources.TryGetValue(styleName, out resource))
            {
                var btnStyle = (Style)resource;
                return btnStyle;
            }
            return defaultStyle;
        }

        /// <summary>
        /// An absent key gives an empty string, so a missing icon renders blank rather than null.
        /// </summary>
        private static string GetResourceIcon(string iconName)
        {
            string path = string.Empty;
            object resource;
            if (Application.Current.Resources.TryGetValue(iconName, out resource))
            {
                path = (string)resource;
                return path;
            }
            return path;
        }
    }
}
