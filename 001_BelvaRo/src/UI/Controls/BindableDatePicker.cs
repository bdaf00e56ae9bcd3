using BelvaRo.Configuration;
using BelvaRo.Resx;
using System;
using System.Linq;
using Xamarin.Forms;

namespace BelvaRo.UI.Controls
{
    /// <summary>
    /// The DateChanged event and NullableDate property are initialized when loading the 
    /// sought page. With this control we can show dates on insert in the SQLite database 
    /// or load that have null value on the corresponding field model. 
    /// </summary>
    public class BindableDatePicker : DatePicker
    {
        #region Properties

        /// <summary>
        /// Keeps the format saved while NullableDate is null, and restores it once a date is set.
        /// </summary>
        private string _format = null;

        /// <summary>
        /// Two-way, so a view model can bind a nullable date; the base Date property cannot hold
        /// null. A binding sets the value without the property's setter, so the change itself
        /// updates the date shown.
        /// </summary>
        public static readonly BindableProperty NullableDateProperty =
            BindableProperty.Create<BindableDatePicker, DateTime?>(
                p => p.NullableDate,
                default(DateTime?),
                BindingMode.TwoWay,
                propertyChanged: (picker, oldDate, newDate) => ((BindableDatePicker)picker).UpdateDate());

        public static readonly BindableProperty DateChangedProperty =
            BindableProperty.Create<BindableDatePicker, Command>(
                p => p.DateChanged,
                null,
                BindingMode.TwoWay);

        #region DatePicker

        public static readonly BindableProperty FontSizeProperty =
            BindableProperty.Create<BindableDatePicker, float>(x => x.FontSize, 15);

        public static readonly BindableProperty NullTextProperty =
            BindableProperty.Create<BindableDatePicker, string>(i => i.NullText, null, BindingMode.TwoWay);

        public DateTime?  NullableDate
        {
            get { return (DateTime?)GetValue(NullableDateProperty); }
            set { SetValue(NullableDateProperty, value); }
        }

        public Command DateChanged
        {
            get { return (Command)GetValue(DateChangedProperty); }
            set { SetValue(DateChangedProperty, value); }
        }

        public string NullText
        {
            get { return (string)GetValue(NullTextProperty); }
            set { SetValue(NullTextProperty, value); }
        }

        public float FontSize
        {
            get { return (float)GetValue(FontSizeProperty); }
            set { SetValue(FontSizeProperty, value); }
        }

        #endregion DatePicker

        #endregion Properties

        #region Constructor

        public BindableDatePicker() : base()
        {
            //set default format
            
            this.Format = AppConfiguration.DeviceDateFormat;

            this.Unfocused += BindableDatePicker_Unfocused;
        }

        #endregion Constructor

        #region Private Method

        /// <summary>
        /// Losing focus copies Date into NullableDate, so even accepting the shown default makes
        /// the value non-null. DateChanged then runs with the focus args if it can execute.
        /// </summary>
        void BindableDatePicker_Unfocused(object sender, FocusEventArgs e)
        {
            NullableDate = Date;
            if (e.IsFocused == false)
            {
                if (DateChanged != null)
                {
                    if (DateChanged.CanExecute(e))
                    {
                        DateChanged.Execute(e);
                    }
                }
            }
        }

        #endregion Private Method

        #region Protected Method

        /// <summary>
        /// it your data from db is a null value, you must use this property to read it.
        /// NullableDate is an public property available in order to have a null value when it’s 
        /// necessary to obtain it.
        /// </summary>

        void UpdateDate()
        {
            // With a value, the saved format is restored and Date follows it. With null, Date
            // keeps its old value and only NullText gets the localized pick prompt.
            if (NullableDate != null)
            {
                if (_format != null) this.Format = _format;
                this.Date = NullableDate.Value;
            }
            else
            {
                _format = this.Format;
                NullText = AppResources.DatePicker_Pick;
            }
        }

        /// <summary>
        /// Re-applies NullableDate whenever a new binding context arrives.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            UpdateDate();
        }

        /// <summary>
        /// Every Date change, from the user or from UpdateDate, flows back into NullableDate. The
        /// loop ends because UpdateDate then sets an equal Date, which raises no further change.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == "Date")
                NullableDate = Date;
        }

        #endregion Protected Method
    }
}
