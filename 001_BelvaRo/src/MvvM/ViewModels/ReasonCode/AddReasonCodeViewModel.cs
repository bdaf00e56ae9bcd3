/*
 * Backs a page where the user picks a reason category, then a first reason code, then an optional
 * second code and optional free text, and submits them for one of three contexts. The first
 * constructor fills woMilestoneId or Contingency, and the second fills the project-site milestone
 * fields; both start loading categories at once. The picker commands form a chain: choosing a
 * category loads the first code list, and choosing a first code loads a second list that leaves
 * out that code. On submit, AddReasonCode checks woMilestoneId first, then Contingency, then the
 * project-site fields, and calls the matching service. On success it sends MessagingCenter
 * messages and pops the page; cancel and back send cancellation messages instead.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using BelvaRo.Base;
using BelvaRo.Configuration;
using BelvaRo.Extensions;
using BelvaRo.MvvM.Models;
using BelvaRo.MvvM.Models.ReasonCode;
using BelvaRo.ServiceManager;
using Plugin.Connectivity;
using Xamarin.Forms;
using AppResources = BelvaRo.Resx.AppResources;
using DeviceInfo = BelvaRo.DependencyServices.DeviceInfo.DeviceInfo;

namespace BelvaRo.MvvM.ViewModels.ReasonCode
{
    /// <summary>
    /// Each picker keeps two linked values: a text property the page shows (Reason_Category,
    /// Reason_Code_1, Reason_Code_2) and a *_Selected model. The pick commands set both together,
    /// so the text and the selected model only change as a pair.
    /// </summary>
    public class AddReasonCodeViewModel : BaseViewModel
    {
        #region Fields

        /// <summary>
        /// Set only by the first constructor. When woMilestoneId is null and this is non-null,
        /// submission takes the contingency branch.
        /// </summary>
        private AcceptContingencyModel _Contingency;
        private string _ReasonPageTitle;
        private string _ReasonType;
        private string _Reason_Code_1;
        private string _Reason_Code_2;
        private string _Reason_Category;
        private ReasonCategoryModel _Reason_Category_Selected;
        private ObservableCollection<ReasonCategoryModel> _Reason_Categories;
        private ReasonCodeModel _Reason_Code1_Selected;

        private bool _EnableReasonCode1;
        private ReasonCodeModel _Reason_Code2_Selected;

        private bool _EnableReasonCode2;

        /// <summary>
        /// Filled by LoadReasonCodes1 with the codes of the chosen category. Reason_Codes2 holds
        /// that same category's list, reread and minus the first pick.
        /// </summary>
        private List<ReasonCodeModel> _Reason_Codes1;
        private List<ReasonCodeModel> _Reason_Codes2;
        private List<ReasonCodeModel> _Reason_CodesTemp;

        /// <summary>
        /// Turned on when the first code's name contains "FreeText" and, while still off, when the
        /// second code's does. The work-order and contingency branches use it to require
        /// FreeTextReason.
        /// </summary>
        private bool _Visible_FreeText;
        private string _FreeTextReason;


        #endregion
        #region Properties
        /// <summary>
        /// Set only by the first constructor, and its being non-null selects the work-order
        /// milestone branch. It can hold comma-separated ids, and a split count above one changes
        /// what is sent for ChangeStatus.
        /// </summary>
        public string woMilestoneId { get; private set; }
		
		/// <summary>
		/// Passed in by the caller. ReasonType "ChangeStatus" with value "2" is handled specially
		/// in both milestone branches. The project-site branch may overwrite it with a reformatted
		/// date before sending.
		/// </summary>
		public string currentSelectedValue { get; set; }
		
        /// <summary>
        /// In the work-order branch this is sent as the criteria id, but only for ChangeStatus to
        /// "2" with several milestone ids.
        /// </summary>
        public string milestoneName { get; set; }

        /// <summary>
        /// Set only by the second constructor. Together with a non-empty milestoneType it selects
        /// the project-site branch, but only when woMilestoneId and Contingency are both null.
        /// </summary>
        public string SR_Project_Site_Task_Milestone_Id { get; set; }

        /// <summary>
        /// Sent to the project-site service and added after a comma to the "CancelledAddReason_PS"
        /// payload.
        /// </summary>
        public string milestoneType { get; set; }

        public string milestoneCriteria { get; set; }
		
        public AcceptContingencyModel Contingency {
			get {
				return _Contingency;
			}
			set {
				_Contingency = value;
                RaisePropertyChanged(() => Contingency);
			}
		}

        public string PWOId { get; private set; }

        /// <summary>
        /// Stored by LoadReasonCodes1 so that LoadReasonCodes2 can reread the same category's codes
        /// without the caller passing the id again.
        /// </summary>
        private int ReasonCategoryId;

        public string ReasonPageTitle
        {
            set
            {
                _ReasonPageTitle = value;
                RaisePropertyChanged(() => ReasonPageTitle);
            }
            get
            {
                return _ReasonPageTitle;
            }
        }
        public string ReasonType
        {
            set
            {
                _ReasonType = value;
                RaisePropertyChanged(() => ReasonType);
            }
            get
            {
                return _ReasonType;
            }
        }

        public string Reason_Code_1
        {
            get
            {
                return _Reason_Code_1;
            }
            set
            {
                _Reason_Code_1 = value;
                RaisePropertyChanged(() => Reason_Code_1);
            }
        }

        public string Reason_Code_2
        {
            get
            {
                return _Reason_Code_2;
            }
            set
            {
                _Reason_Code_2 = value;
                RaisePropertyChanged(() => Reason_Code_2);
            }
        }

        public string Reason_Category
        {
            get
            {
                return _Reason_Category;
            }
            set
            {
                _Reason_Category = value;
                RaisePropertyChanged(() => Reason_Category);
            }
        }

        public ReasonCategoryModel Reason_Category_Selected
        {
            set
            {
                _Reason_Category_Selected = value;
                RaisePropertyChanged(() => Reason_Category_Selected);
            }
            get
            {
                return _Reason_Category_Selected;
            }
        }

        public ObservableCollection<ReasonCategoryModel> Reason_Categories
        {
            set
            {
                _Reason_Categories = value;
                RaisePropertyChanged(() => Reason_Categories);
            }
            get
            {
                return _Reason_Categories;
            }
        }

        public ReasonCodeModel Reason_Code1_Selected
        {
            set
            {
                _Reason_Code1_Selected = value;
                RaisePropertyChanged(() => Reason_Code1_Selected);
            }
            get
            {
                return _Reason_Code1_Selected;
            }
        }

        public bool EnableReasonCode1
        {
            set
            {
                _EnableReasonCode1 = value;
                RaisePropertyChanged(() => EnableReasonCode1);
            }
            get
            {
                return _EnableReasonCode1;
            }
        }

        public ReasonCodeModel Reason_Code2_Selected
        {
            set
            {
                _Reason_Code2_Selected = value;
                RaisePropertyChanged(() => Reason_Code2_Selected);
            }
            get
            {
                return _Reason_Code2_Selected;
            }
        }

        public bool EnableReasonCode2
        {
            set
            {
                _EnableReasonCode2 = value;
                RaisePropertyChanged(() => EnableReasonCode2);
            }
            get
            {
                return _EnableReasonCode2;
            }
        }

        public List<ReasonCodeModel> Reason_Codes1
        {
            set
            {
                _Reason_Codes1 = value;
                RaisePropertyChanged(() => Reason_Codes1);
            }
            get
            {
                return _Reason_Codes1;
            }
        }

        public List<ReasonCodeModel> Reason_Codes2
        {
            set
            {
                _Reason_Codes2 = value;
                RaisePropertyChanged(() => Reason_Codes2);
            }
            get
            {
                return _Reason_Codes2;
            }
        }

        public List<ReasonCodeModel> Reason_CodesTemp
        {
            set
            {
                _Reason_CodesTemp = value;
                RaisePropertyChanged(() => Reason_CodesTemp);
            }
            get
            {
                return _Reason_CodesTemp;
            }
        }

        public bool Visible_FreeText
        {
            set
            {
                _Visible_FreeText = value;
                RaisePropertyChanged(() => Visible_FreeText);
            }
            get
            {
                return _Visible_FreeText;
            }
        }

        public string FreeTextReason
        {
            set
            {
                _FreeTextReason = value;
                RaisePropertyChanged(() => FreeTextReason);
            }
            get
            {
                return _FreeTextReason;
            }

        }

        #endregion

        #region Commands

        /// <summary>
        /// Builds a new Command on each get. It sends two cancellation messages, one with
        /// ReasonType alone and one with ReasonType and milestoneType joined by a comma, for
        /// example "ChangeStatus,A". With the first constructor milestoneType is null, so the
        /// second payload ends in a bare comma. PopAsync is not awaited.
        /// </summary>
        public Command CancelAddReason
        {
            get
            {
                return new Command(() =>
                {
                    MessagingCenter.Send<string, string>("AddReason", "CancelledAddReason", this.ReasonType);
                    MessagingCenter.Send<string, string>("AddReason", "CancelledAddReason_PS", this.ReasonType + "," + this.milestoneType);
                    Navigation.PopAsync();
                });
            }
        }

        /// <summary>
        /// AddReasonCode is async void, so the command returns before any alert or service call
        /// finishes; IsBusy covers the service calls.
        /// </summary>
        public Command SubmitReason
        {
            get
            {
                return new Command(() =>
                {
                    AddReasonCode();
                });
            }
        }

        /// <summary>
        /// Does nothing if the list is null or empty. The sheet shows reason names, and the chosen
        /// name is matched back to a model by name, so if names repeat the first match wins. Cancel
        /// or dismissing the sheet (null) leaves the current selection as it was.
        /// </summary>
        public Command PickReasonCodes1
        {
            get
            {
                return new Command(async item =>
                {
                    if (Reason_Codes1 != null && Reason_Codes1.Count > 0)
                    {
                        var reasons = Reason_Codes1.Select(sp => sp.SR_Reason_Name).ToArray();
                        string action = await
                            Application.Current.MainPage.DisplayActionSheet(AppResources.Picker_Select,
                                AppResources.Cancel, null, reasons);
                        if (action != null && action != AppResources.Cancel)
                        {
                            Reason_Code1_Selected = Reason_Codes1.Where(sp => sp.SR_Reason_Name == action).FirstOrDefault();
                            Reason_Code_1 = Reason_Code1_Selected.SR_Reason_Name;
                            // Picking a new first code rebuilds the second list but leaves
                            // Reason_Code2_Selected and Reason_Code_2 as they were.
                            LoadReasonCodes2(Reason_Code1_Selected);
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Same pattern as the first picker, over the filtered second list. Free text can only be
        /// switched on here, never off. It is reset only by the next first-code pick in
        /// LoadReasonCodes2.
        /// </summary>
        public Command PickReasonCodes2
        {
            get
            {
                return new Command(async item =>
                {
                    if (Reason_Codes2 != null && Reason_Codes2.Count > 0)
                    {
                        var reasons = Reason_Codes2.Select(sp => sp.SR_Reason_Name).ToArray();
                        string action = await
                            Application.Current.MainPage.DisplayActionSheet(AppResources.Picker_Select,
                                AppResources.Cancel, null, reasons);
                        if (action != null && action != AppResources.Cancel)
                        {
                            Reason_Code2_Selected = Reason_Codes2.Where(sp => sp.SR_Reason_Name == action).FirstOrDefault();
                            Reason_Code_2 = Reason_Code2_Selected.SR_Reason_Name;
                            if (!Visible_FreeText)
                                Visible_FreeText = Reason_Code2_Selected.SR_Reason_Name.Contains("FreeText");
                        }
                    }
                });
            }
        }

        /// <summary>
        /// The sheet shows Category_Code values, and the choice is matched back by code. The chosen
        /// category's Sr_Reason_Category_ID drives LoadReasonCodes1. Earlier code picks stay as
        /// they are.
        /// </summary>
        public Command PickReasonCategories
        {
            get
            {
                return new Command(async item =>
                {
                    if (Reason_Categories != null && Reason_Categories.Count > 0)
                    {
                        var categories = Reason_Categories.Select(sp => sp.Category_Code).ToArray();
                        string action = await
                            Application.Current.MainPage.DisplayActionSheet(AppResources.Picker_Select,
                                AppResources.Cancel, null, categories);
                        if (action != null && action != AppResources.Cancel)
                        {
                            Reason_Category_Selected = Reason_Categories.Where(sp => sp.Category_Code == action).FirstOrDefault();
                            Reason_Category = Reason_Category_Selected.Category_Code;
                            LoadReasonCodes1(Reason_Category_Selected.Sr_Reason_Category_ID);
                        }
                    }
                });
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Used for the work-order or contingency context, so the project-site fields stay null.
        /// LoadReasonCategories is async void, so the constructor returns before the categories
        /// arrive.
        /// </summary>
        public AddReasonCodeViewModel(string ReasonPageTitle, string ReasonType, string woMilestoneId, string PWOId, string currentValue, string milestoneName, AcceptContingencyModel Contingency)
        {
            this.ReasonPageTitle = ReasonPageTitle;
            this.ReasonType = ReasonType;
            this.Contingency = Contingency;
            this.woMilestoneId = woMilestoneId;
            this.PWOId = PWOId;
            this.currentSelectedValue = currentValue;
            this.milestoneName = milestoneName;
            LoadReasonCategories();
        }

        /// <summary>
        /// Used for the project-site context. woMilestoneId and Contingency stay null, so
        /// AddReasonCode falls through to its third branch.
        /// </summary>
        public AddReasonCodeViewModel(string ReasonPageTitle, string ReasonType, string SR_Project_Site_Task_Milestone_Id, string currentValue, string milestoneType, string milestoneCriteria)
        {
            this.ReasonPageTitle = ReasonPageTitle;
            this.ReasonType = ReasonType;
            this.SR_Project_Site_Task_Milestone_Id = SR_Project_Site_Task_Milestone_Id;
            this.currentSelectedValue = currentValue;
            this.milestoneType = milestoneType;
            this.milestoneCriteria = milestoneCriteria;
            LoadReasonCategories();
        }

        #endregion

        #region Methods

        /// <summary>
        /// The branches are tried in order: woMilestoneId, then Contingency, then project-site id
        /// plus milestoneType. If none applies, nothing happens.
        /// </summary>
        private async void AddReasonCode()
        {
            if (woMilestoneId != null)
            {
                if (Reason_Code1_Selected == null)
                {
                    await Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, AppResources.ReasonCode_Required, AppResources.OK);
                }
                else
                {
                    // Each selected code adds " Category - Name FreeText ,". For example, category
                    // "C1", code "R1" and free text "late" give " C1 - R1 late ,", and a second
                    // code adds another such segment after it.
                    string comment = "";
                    string CurrentReasonAction = this.ReasonType;
                    if (Visible_FreeText && string.IsNullOrEmpty(FreeTextReason))
                    {
                        await Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage,
                            AppResources.FreeText_Required, AppResources.OK);
                        return;
                    }
                    // Ids are joined with trailing commas and then trimmed. Codes 12 and 34 give
                    // "12,34," and then "12,34"; one code gives "12".
                    string selectedReasonIds = "";
                    if (Reason_Code1_Selected != null)
                    {
                        selectedReasonIds += Reason_Code1_Selected.SR_Reason_ID.ToString() + ",";
                        comment += " " + Reason_Category_Selected.Category_Code + " - " + Reason_Code1_Selected.SR_Reason_Name + " " + this.FreeTextReason + " ,";
                    }
                    if (Reason_Code2_Selected != null)
                    {
                        selectedReasonIds += Reason_Code2_Selected.SR_Reason_ID.ToString() + ",";
                        comment += " " + Reason_Category_Selected.Category_Code + " - " + Reason_Code2_Selected.SR_Reason_Name + " " + this.FreeTextReason + " ,";
                    }
                    selectedReasonIds = selectedReasonIds.TrimEnd(',');

                    string SR_WO_ACT_MILEST_CRITERIA_ID = "";
                    // The criteria id is filled only for ChangeStatus to "2" when woMilestoneId
                    // splits into more than one id. For example, "5,6" splits into 2 parts, so
                    // milestoneName is sent; "5" sends "".
                    if (this.ReasonType == "ChangeStatus" && currentSelectedValue == "2" && woMilestoneId.Split(',').Length > 1)
                    {
                        SR_WO_ACT_MILEST_CRITERIA_ID = milestoneName;
                    }
                    this.IsBusy = true;
                    string result = await MilestonesServiceManager.AddMilestoneReasonCode(woMilestoneId, this.PWOId, comment, CurrentReasonAction, currentSelectedValue, selectedReasonIds, SR_WO_ACT_MILEST_CRITERIA_ID);
                    this.IsBusy = false;
                    // The server's text is shown whatever it says. Success is detected only by the
                    // substring "successfully" in it.
                    await Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, result, AppResources.OK);
                    if (result.Contains("successfully"))
                    {
                        // On success, the page first asks for a milestone refresh, then sends the
                        // action and value as InitMilestone, and only then pops.
                        MessagingCenter.Send<string, bool>("AddReason", "RefreshMilestones", true);
                        string[] Info = { CurrentReasonAction, currentSelectedValue };
                        MessagingCenter.Send<string, string[]>("AddReason", "InitMilestone", Info);
                        await Navigation.PopAsync();
                    }

                }
            }
            else if (Contingency != null)
            {
                if (Reason_Code1_Selected == null)
                {
                    await Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, AppResources.ReasonCode_Required, AppResources.OK);
                }
                else
                {
                    // Unlike the work-order branch, this branch builds no comment string.
                    // FreeTextReason goes to the service as its own argument.
                    if (this.Visible_FreeText && string.IsNullOrEmpty(this.FreeTextReason))
                    {
                        await Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage,
                            AppResources.FreeText_Required, AppResources.OK);
                        return;
                    }
                    string selectedReasonIds = "";
                    if (Reason_Code1_Selected != null)
                    {
                        selectedReasonIds += Reason_Code1_Selected.SR_Reason_ID.ToString() + ",";
                    }
                    if (Reason_Code2_Selected != null)
                    {
                        selectedReasonIds += Reason_Code2_Selected.SR_Reason_ID.ToString() + ",";
                    }

                    if (selectedReasonIds == null)
                    {
                        await Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, AppResources.NeedReasonCode, AppResources.OK);
                        return;
                    }

                    // Same id joining as the work-order branch, for example "12,34" for two codes.
                    selectedReasonIds = selectedReasonIds.TrimEnd(',');

                    // Only this branch checks connectivity before calling its service. With no
                    // connection it shows an alert and stays on the page.
                    if (CrossConnectivity.Current.IsConnected)
                    {
                        IsBusy = true;

                        string result = await ContingencyServiceManger.AcceptContingencyService(Contingency.SR_WO_Contingency_SERVICE_ID, Contingency.Contingency_SERVICE_ID, selectedReasonIds,
                            FreeTextReason, Contingency.NokiaComment, Contingency.Contingency_Responsibility_ID, Contingency.ContingencyResponsibility, Contingency.UserId, Contingency.woID, Contingency.Master_Missions_ID);
                        IsBusy = false;

                        // Success here means the whole response, lower-cased, equals "success".
                        // Any other text is shown as an error and the page stays open.
                        if (result.ToLower() == "success")
                        {
                            await
                                Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, AppResources.Success,
                                    AppResources.OK);
                            // Two separate refresh messages go to the contingency details side
                            // before the page pops.
                            MessagingCenter.Send<string, bool>("ContingencyDetailsViewModel", "RefreshContingencyAccept", true);
                            MessagingCenter.Send<string, bool>("ContingencyDetailsViewModel", "RefreshContingencyAcceptbyReason", true);
                            await Navigation.PopAsync();
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, result, AppResources.OK);
                        }

                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, AppResources.NoInternetConnection, AppResources.OK);
                        return;
                    }
                }
            }
            else if (!string.IsNullOrEmpty(SR_Project_Site_Task_Milestone_Id) && !string.IsNullOrEmpty(milestoneType))
            {
                await AddReasonCodeProjectSiteMilestone();
            }
        }

        /// <summary>
        /// Sets all three picker texts to the "Select ..." placeholder after the categories load,
        /// and IsBusy stays true while the fetch runs.
        /// </summary>
        private async void LoadReasonCategories()
        {
            this.IsBusy = true;
            this.Reason_Categories = (await ReasonCodeServiceManager.ReadReasonCategories()).ToObservableCollection();
            Reason_Code_1 = AppResources.Picker_Select + " ...";
            Reason_Code_2 = AppResources.Picker_Select + " ...";
            Reason_Category = AppResources.Picker_Select + " ...";
            this.IsBusy = false;
        }

        /// <summary>
        /// Enables the first picker before the fetch, so it can be tapped while Reason_Codes1 still
        /// holds the previous category's list. The pick command's null/empty check covers the first
        /// load.
        /// </summary>
        private async void LoadReasonCodes1(int ReasonCategoryId)
        {
            this.IsBusy = true;
            EnableReasonCode1 = true;
            this.ReasonCategoryId = ReasonCategoryId;
            this.Reason_Codes1 = await ReasonCodeServiceManager.ReadReasonCodes(ReasonCategoryId);
            this.IsBusy = false;
        }

        /// <summary>
        /// Rereads the stored category's codes instead of copying Reason_Codes1, then removes the
        /// entry with the first pick's id. This way the second picker cannot offer the same code
        /// twice.
        /// </summary>
        private async void LoadReasonCodes2(ReasonCodeModel selectedItem)
        {
            // Free text is on exactly when the first code's name contains "FreeText".
            Visible_FreeText = selectedItem.SR_Reason_Name.Contains("FreeText");
            this.IsBusy = true;
            EnableReasonCode2 = true;
            var models = await ReasonCodeServiceManager.ReadReasonCodes(ReasonCategoryId);
            var remove = models.Where(r => r.SR_Reason_ID == selectedItem.SR_Reason_ID).FirstOrDefault();
            models.Remove(remove);
            this.Reason_Codes2 = models;
            this.IsBusy = false;
        }

        /// <summary>
        /// Returns 0 when validation stops submission and 1 once the service has been called,
        /// whether or not the result says success. Whether free text is required is worked out here
        /// from both codes' names, not from Visible_FreeText.
        /// </summary>
        private async Task<int> AddReasonCodeProjectSiteMilestone()
        {
            if (Reason_Code1_Selected == null)
            {
                await Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, AppResources.ReasonCode_Required, AppResources.OK);
                return 0;
            }
            string comment = "";
            string CurrentReasonAction = this.ReasonType;
            bool visibleFreeText = false;
            if (Reason_Code1_Selected.SR_Reason_Name.Contains("FreeText"))
                visibleFreeText = true;
            if (Reason_Code2_Selected != null && Reason_Code2_Selected.SR_Reason_Name.Contains("FreeText"))
                visibleFreeText = true;
            if (visibleFreeText && string.IsNullOrEmpty(this.FreeTextReason))
            {
                await Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage,
                    AppResources.FreeText_Required, AppResources.OK);
                return 0;
            }
            string selectedReasonIds = "";
            if (Reason_Code1_Selected != null)
            {
                selectedReasonIds += Reason_Code1_Selected.SR_Reason_ID.ToString() + ",";
                comment += " " + Reason_Category_Selected.Category_Code + " - " + Reason_Code1_Selected.SR_Reason_Name + " " + this.FreeTextReason + " ,";
            }
            if (Reason_Code2_Selected != null)
            {
                selectedReasonIds += Reason_Code2_Selected.SR_Reason_ID.ToString() + ",";
                comment += " " + Reason_Category_Selected.Category_Code + " - " + Reason_Code2_Selected.SR_Reason_Name + " " + this.FreeTextReason + " ,";
            }
            // Same id joining as the other branches: codes 12 and 34 give "12,34".
            selectedReasonIds = selectedReasonIds.TrimEnd(',');

            string milestoneCriteriaValue = "";
            // For a ChangeStatus to "2" with several ids, milestoneCriteriaValue comes from
            // milestoneCriteria, the milestone types the hold applies to. Any other action treats
            // currentSelectedValue as a date and rewrites it in the server date format.
            if (this.ReasonType == "ChangeStatus" && currentSelectedValue == "2")
            {
                if (SR_Project_Site_Task_Milestone_Id.Split(',').Length > 1)
                    milestoneCriteriaValue = milestoneCriteria;
            }
            else
            {
                // The reformatted date is written back into currentSelectedValue, so the service
                // call and the Info message both carry the server-format string.
                if (!string.IsNullOrEmpty(currentSelectedValue))
                    currentSelectedValue = DeviceInfo.ConvertToShortDateTime(currentSelectedValue).Value.ToString(AppConfiguration.ServerDateFormat, CultureInfo.InvariantCulture);
            }

            this.IsBusy = true;
            string result = await ProjectSiteServiceManager.AddMilestoneReasonCode(SR_Project_Site_Task_Milestone_Id, comment, CurrentReasonAction, currentSelectedValue, milestoneType, selectedReasonIds, milestoneCriteriaValue);
            this.IsBusy = false;
            // As in the work-order branch, the response is always shown, and success is recognised
            // by the substring "successfully".
            await Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, result, AppResources.OK);
            if (result.Contains("successfully"))
            {
                // Sends the raw milestoneCriteria, not milestoneCriteriaValue, so listeners get it
                // even when the service received "".
                string[] Info = { CurrentReasonAction, currentSelectedValue, milestoneCriteria };
                MessagingCenter.Send<string, string[]>("AddReason_PS", "InitProjectSiteMilestone", Info);
                await Navigation.PopAsync();
            }
            return 1;
        }

        #endregion

        #region BackButton

        /// <summary>
        /// Sends the same two cancellation messages as CancelAddReason. It returns false and does
        /// not call PopAsync itself.
        /// </summary>
        public override bool OnBackButtonPressed()
        {
            MessagingCenter.Send<string, string>("AddReason", "CancelledAddReason", this.ReasonType);
            MessagingCenter.Send<string, string>("AddReason", "CancelledAddReason_PS", this.ReasonType + "," + this.milestoneType);
            return false;
        }

        #endregion
    }
}
