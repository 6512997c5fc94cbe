namespace Network_Parameter_Utility.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using GalaSoft.MvvmLight;
    using ICC.MvvmLight.Utilities;

    /// <summary>
    /// Provides a class that acts as the viewmodel for a setting that should be presented to the user.
    /// </summary>
    public class SettingViewModel : ViewModelBase, IDataErrorInfo
    {
        #region Public Types

        /// <summary>
        /// Provides an enumeration for the types of setting supported.
        /// </summary>
        public enum SettingTypes
        {
            /// <summary>
            /// A setting that uses a string.
            /// </summary>
            Text = 0,

            /// <summary>
            /// A setting that uses a 16-bit unsigned number.
            /// </summary>
            UInt16Num,

            /// <summary>
            /// A setting that uses a 32-bit unsigned number.
            /// </summary>
            UInt32Num,

            /// <summary>
            /// A setting that uses a 16-bit unsigned number presented in hexadecimal format.
            /// </summary>
            UInt16HexNumber,

            /// <summary>
            /// A setting that stores the firmware version.
            /// </summary>
            FirmwareVersion,

            /// <summary>
            /// A setting that uses a boolean.
            /// </summary>
            Boolean,

            /// <summary>
            /// A setting that allows a selection from a list.
            /// </summary>
            Selection
        }

        #endregion


        #region Public Classes

        /// <summary>
        /// Provides a class that represents a dependency on another setting.
        /// </summary>
        public class SettingDependency
        {
            /// <summary>
            /// Gets the source of the dependency.
            /// </summary>
            public SettingViewModel DependencySource { get; private set; }

            /// <summary>
            /// Gets the function defining how to check the dependency.
            /// </summary>
            public Predicate<object> CheckDependencyFunction { get; private set; }

            /// <summary>
            /// Gets whether the dependency is read-only.
            /// </summary>
            public bool IsReadOnlyDependency { get; private set; }

            /// <summary>
            /// Initializes a new instance of the SettingDependency class.
            /// </summary>
            /// <param name="dependency">The setting to dependent upon.</param>
            /// <param name="checkFunction">The function that checks the dependency state.</param>
            public SettingDependency(SettingViewModel dependency, Predicate<object> checkFunction)
                : this(dependency, checkFunction, false)
            {
            }

            /// <summary>
            /// Initializes a new instance of the SettingDependency class.
            /// </summary>
            /// <param name="dependency">The setting to dependent upon.</param>
            /// <param name="checkFunction">The function that checks the dependency state.</param>
            /// <param name="isReadOnly">Indicates whether the value is required to be read-only.</param>
            public SettingDependency(SettingViewModel dependency, Predicate<object> checkFunction, bool isReadOnly)
            {
                DependencySource = dependency;
                CheckDependencyFunction = checkFunction;
                IsReadOnlyDependency = isReadOnly;
            }

            /// <summary>
            /// Checks whether the dependency is satisified.
            /// </summary>
            /// <returns>Returns whether the dependency is satisified.</returns>
            public bool CheckDependency()
            {
                // A dependency without a source or check function counts as satisfied. The
                // predicate receives the source's current Value.
                return ((DependencySource == null) || (CheckDependencyFunction == null) || CheckDependencyFunction(DependencySource.Value));
            }
        }

        #endregion


        #region Private Fields

        // Indicates whether there is a value error.
        private bool _hasValueError;

        // Indicates an external cause of a validation error.
        private string _externalValueError;

        // Private proeprty backing fields.
        private string _name;
        private string _description;
        private bool _isValueEnabled;
        private bool _isVisible;
        private bool _isActive;
        private bool _isConfigurable;
        private object _value;
        private List<KeyValuePair<string, object>> _selectionOptions;

        // Stores the list of dependencies.
        private List<SettingDependency> _dependencySourceList;

        // Indicates whether dependency change events should be ignored.
        private bool _ignoreDependencyBindingChanges;
        #endregion


        #region Public Properties

        /// <summary>
        /// IDataErrorInfo Error Property.
        /// </summary>
        public string Error
        {
            get
            {
                // No object-level error is reported; errors surface only through the "Value"
                // column.
                return string.Empty;
            }
        }

        /// <summary>
        /// IDataErrorInfo Indexer Property.
        /// </summary>
        /// <param name="columnName">Name of the column.</param>
        /// <returns>The error message for the property.</returns>
        public string this[string columnName]
        {
            get
            {
                if (columnName == "Value")
                {
                    // The setting's own validation error takes precedence; the external error is
                    // shown only when the value passes.
                    string error = Validate();

                    if (string.IsNullOrEmpty(error) && !string.IsNullOrEmpty(_externalValueError))
                    {
                        return _externalValueError;
                    }

                    return error;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Gets whether there is a error with the current value.
        /// </summary>
        public bool HasValueError
        {
            get
            {
                return _hasValueError;
            }
            private set
            {
                if (value != _hasValueError)
                {
                    _hasValueError = value;
                    RaisePropertyChanged("HasValueError");
                }
            }
        }

        /// <summary>
        /// Gets the type of setting.
        /// </summary>
        public SettingTypes Type { get; private set; }

        /// <summary>
        /// Gets or sets the name of the setting.
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                if (value != _name)
                {
                    _name = value;
                    RaisePropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// Gets or sets the description of the setting.
        /// </summary>
        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                if (value != _description)
                {
                    _description = value;
                    RaisePropertyChanged("Description");
                }
            }
        }

        /// <summary>
        /// Gets or sets the list of options when value selection is required.
        /// </summary>
        public List<KeyValuePair<string, object>> SelectionOptions
        {
            get
            {
                return _selectionOptions;
            }
            set
            {
                if (value != _selectionOptions)
                {
                    _selectionOptions = value;
                    RaisePropertyChanged("SelectionOptions");
                }
            }
        }

        /// <summary>
        /// Gets whether the 'Name' field is enabled.
        /// </summary>
        public bool IsNameEnabled
        {
            get
            {
                bool isEnabled = true;

                if ((_dependencySourceList != null) && (_dependencySourceList.Count > 0))
                {
                    foreach (SettingDependency dependency in _dependencySourceList)
                    {
                        // Only check dependencies that are not read-only.
                        if (!dependency.IsReadOnlyDependency)
                        {
                            // Read-only dependencies are skipped here, so they can disable the
                            // value while the name stays enabled.
                            isEnabled &= dependency.CheckDependency();
                        }

                        if (!isEnabled)
                        {
                            break;
                        }
                    }
                }

                return isEnabled;
            }
        }

        /// <summary>
        /// Gets or sets whether the editable 'Value' field is enabled.
        /// </summary>
        public bool IsValueEnabled
        {
            get
            {
                bool isEnabled = true;

                if ((_dependencySourceList != null) && (_dependencySourceList.Count > 0))
                {
                    foreach (SettingDependency dependency in _dependencySourceList)
                    {
                        // Every dependency counts here, read-only or not, and the explicit
                        // _isValueEnabled flag is applied on top of them.
                        isEnabled &= dependency.CheckDependency();

                        if (!isEnabled)
                        {
                            break;
                        }
                    }
                }

                isEnabled = isEnabled && _isValueEnabled;

                return isEnabled;
            }
            set
            {
                if (value != _isValueEnabled)
                {
                    _isValueEnabled = value;
                    RaisePropertyChanged("IsValueEnabled");
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the setting is visible.
        /// </summary>
        public bool IsVisible
        {
            get
            {
                return _isVisible;
            }
            set
            {
                if (value != _isVisible)
                {
                    _isVisible = value;
                    RaisePropertyChanged("IsVisible");
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the setting is active.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return _isActive;
            }
            set
            {
                if (value != _isActive)
                {
                    _isActive = value;
                    RaisePropertyChanged("IsActive");
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the setting is configurable.
        /// </summary>
        public bool IsConfigurable
        {
            get
            {
                return _isConfigurable;
            }
            set
            {
                if (value != _isConfigurable)
                {
                    _isConfigurable = value;
                    RaisePropertyChanged("IsConfigurable");
                }
            }
        }

        /// <summary>
        /// Gets the default value of the setting.
        /// </summary>
        public object DefaultValue { get; private set; }

        /// <summary>
        /// Gets or sets the value of the setting.
        /// </summary>
        public object Value
        {
            get
            {
                return _value;
            }
            set
            {
                // Value is typed object, so != compares references. A newly boxed equal number, or
                // an equal string held in another instance, still counts as a change and raises
                // the event.
                if (value != _value)
                {
                    _value = value;
                    RaisePropertyChanged("Value");
                }
            }
        }

        /// <summary>
        /// Gets the value of the minimum value of the setting.
        /// </summary>
        public uint? MinValue { get; private set; }

        /// <summary>
        /// Gets the value of the maximum value of the setting.
        /// </summary>
        public uint? MaxValue { get; private set; }

        #endregion


        #region Constructors

        /// <summary>
        /// Initializes a new instance of the SettingViewModel class.
        /// </summary>
        /// <param name="type">The type of setting.</param>
        /// <param name="name">The name of the setting.</param>
        public SettingViewModel(SettingTypes type, string name)
            : this(type, name, null, null, null, null, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the SettingViewModel class.
        /// </summary>
        /// <param name="type">The type of setting.</param>
        /// <param name="name">The name of the setting.</param>
        /// <param name="minValue">The minimum value.</param>
        /// <param name="maxValue">The maximum value.</param>
        public SettingViewModel(SettingTypes type, string name, uint minValue, uint maxValue)
            : this(type, name, null, null, null, minValue, maxValue)
        {
        }

        /// <summary>
        /// Initializes a new instance of the SettingViewModel class.
        /// </summary>
        /// <param name="type">The type of setting.</param>
        /// <param name="name">The name of the setting.</param>
        /// <param name="description">A description of the setting.</param>
        public SettingViewModel(SettingTypes type, string name, string description)
            : this(type, name, description, null, null, null, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the SettingViewModel class.
        /// </summary>
        /// <param name="type">The type of setting.</param>
        /// <param name="name">The name of the setting.</param>
        /// <param name="description">A description of the setting.</param>
        /// <param name="minValue">The minimum value.</param>
        /// <param name="maxValue">The maximum value.</param>
        public SettingViewModel(SettingTypes type, string name, string description, uint minValue, uint maxValue)
            : this(type, name, description, null, null, minValue, maxValue)
        {
        }

        /// <summary>
        /// Initializes a new instance of the SettingViewModel class.
        /// </summary>
        /// <param name="type">The type of setting.</param>
        /// <param name="name">The name of the setting.</param>
        /// <param name="initialValue">The initial value of the setting.</param>
        public SettingViewModel(SettingTypes type, string name, object initialValue)
            : this(type, name, null, initialValue, null, null, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the SettingViewModel class.
        /// </summary>
        /// <param name="type">The type of setting.</param>
        /// <param name="name">The name of the setting.</param>
        /// <param name="initialValue">The initial value of the setting.</param>
        /// <param name="minValue">The minimum value.</param>
        /// <param name="maxValue">The maximum value.</param>
        public SettingViewModel(SettingTypes type, string name, object initialValue, uint minValue, uint maxValue)
            : this(type, name, null, initialValue, null, minValue, maxValue)
        {
        }

        /// <summary>
        /// Initializes a new instance of the SettingViewModel class.
        /// </summary>
        /// <param name="type">The type of setting.</param>
        /// <param name="name">The name of the setting.</param>
        /// <param name="description">A description of the setting.</param>
        /// <param name="initialValue">The initial value of the setting.</param>
        public SettingViewModel(SettingTypes type, string name, string description, object initialValue)
            : this(type, name, description, initialValue, null, null, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the SettingViewModel class.
        /// </summary>
        /// <param name="type">The type of setting.</param>
        /// <param name="name">The name of the setting.</param>
        /// <param name="description">A description of the setting.</param>
        /// <param name="initialValue">The initial value of the setting.</param>
        /// <param name="minValue">The minimum value.</param>
        /// <param name="maxValue">The maximum value.</param>
        public SettingViewModel(SettingTypes type, string name, string description, object initialValue, uint minValue, uint maxValue)
            : this(type, name, description, initialValue, null, minValue, maxValue)
        {
        }

        /// <summary>
        /// Initializes a new instance of the SettingViewModel class.
        /// </summary>
        /// <param name="type">The type of setting.</param>
        /// <param name="name">The name of the setting.</param>
        /// <param name="initialValue">The initial value of the setting.</param>
        /// <param name="selectionOptions">The selection options.</param>
        public SettingViewModel(SettingTypes type, string name, object initialValue, List<KeyValuePair<string, object>> selectionOptions)
            : this(type, name, null, initialValue, selectionOptions, null, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the SettingViewModel class.
        /// </summary>
        /// <param name="type">The type of setting.</param>
        /// <param name="name">The name of the setting.</param>
        /// <param name="description">A description of the setting.</param>
        /// <param name="initialValue">The initial value of the setting.</param>
        /// <param name="selectionOptions">The selection options.</param>
        public SettingViewModel(SettingTypes type, string name, string description, object initialValue, List<KeyValuePair<string, object>> selectionOptions)
            : this(type, name, description, initialValue, selectionOptions, null, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the SettingViewModel class.
        /// </summary>
        /// <param name="type">The type of setting.</param>
        /// <param name="name">The name of the setting.</param>
        /// <param name="description">A description of the setting.</param>
        /// <param name="initialValue">The initial value of the setting.</param>
        /// <param name="selectionOptions">The selection options.</param>
        /// <param name="minValue">The minimum value.</param>
        /// <param name="maxValue">The maximum value.</param>
        public SettingViewModel(SettingTypes type, string name, string description, object initialValue,
                                List<KeyValuePair<string, object>> selectionOptions, uint? minValue, uint? maxValue)
        {
            _externalValueError = null;
            _dependencySourceList = new List<SettingDependency>();
            _ignoreDependencyBindingChanges = false;



            // Initially set the viewmodel properties.
            HasValueError = false;

            Type = type;
            Name = name;
            Description = description;
            SelectionOptions = selectionOptions;
            IsValueEnabled = true;
            IsVisible = false;
            IsActive = false;
            IsConfigurable = false;

            // DefaultValue keeps the initial value so DependencySourcePropertyChanged can restore
            // it when the setting is disabled.
            DefaultValue = initialValue;
            Value = initialValue;

            MinValue = minValue;
            MaxValue = maxValue;
        }

        #endregion


        #region Public Methods

        /// <summary>
        /// Sets the validation range check for a numeric setting.
        /// </summary>
        /// <param name="minValue">The minimum value (inclusive) of the value.</param>
        /// <param name="maxValue">The maximum value (inclusive) of the value.</param>
        public void SetValidationRange(uint minValue, uint maxValue)
        {
            MinValue = minValue;
            MaxValue = maxValue;

            // Both bounds are inclusive and take effect on the next validation, which is forced
            // here.
            ForceValidation();
        }

        /// <summary>
        /// Clears the validation range check.
        /// </summary>
        public void ClearValidationRange()
        {
            MinValue = null;
            MaxValue = null;

            ForceValidation();
        }

        /// <summary>
        /// Registers a dependency on another setting for this setting.
        /// </summary>
        /// <param name="dependency">The dependency to register.</param>
        public void RegisterSettingDependency(SettingDependency dependency)
        {
            // A null dependency, or one without a source, is ignored without error.
            if ((_dependencySourceList != null) && (dependency != null) && (dependency.DependencySource != null))
            {
                _dependencySourceList.Add(dependency);
                // The source holds a reference to this setting through this handler. Registering
                // the same dependency twice adds it twice and runs the handler twice per change.
                dependency.DependencySource.PropertyChanged += DependencySourcePropertyChanged;
            }
        }

        /// <summary>
        /// Clears the value error.
        /// </summary>
        public void ClearExternalValueError()
        {
            _externalValueError = null;
            ForceValidation();
        }

        /// <summary>
        /// Sets the value error.
        /// </summary>
        /// <param name="errMsg">The validation error message to display.</param>
        public void SetExternalValueError(string errMsg)
        {
            // Null or empty messages are ignored, so ClearExternalValueError is the only way to
            // remove an external error.
            if (!string.IsNullOrEmpty(errMsg))
            {
                _externalValueError = errMsg;
                ForceValidation();
            }
        }

        /// <summary>
        /// Raising "Value" makes bindings that validate through IDataErrorInfo re-query
        /// this["Value"]. That reruns Validate and updates HasValueError.
        /// </summary>
        public void ForceValidation()
        {
            // Cause refresh of the setting to ensure viewmodel refreshes.
            RaisePropertyChanged("Value");
        }
        #endregion


        #region Private Methods

        /// <summary>
        /// Validates the current value.
        /// </summary>
        /// <returns>Returns an empty string if the value is valid, otherwise the error message.</returns>
        private string Validate()
        {
            string error = string.Empty;

            // Disabled or inactive settings report no error of their own. Since IsActive starts
            // false, validation stays off until a caller activates the setting.
            if (IsValueEnabled && IsActive)
            {
                if (Type == SettingTypes.Selection)
                {
                    // Verify the value matches one of the options.
                    if ((SelectionOptions == null) || (Value == null) || !SelectionOptions.Any(option => Value.EqualsIgnoreType(option.Value)))
                    {
                        error = ErrorStrings.INVALID_SELECTION;
                    }
                }
                else if (MinValue.HasValue && MaxValue.HasValue)
                {
                    // Verify the value entered matches the defined range.
                    switch (Type)
                    {
                        case SettingTypes.Text:
                            var strValue = Value as string;
                            // A null text passes only when MinValue is 0. Otherwise the length is
                            // checked inclusively; with range 1 to 16, an empty string fails and a
                            // 16-character string passes.
                            if ((strValue == null) ? (MinValue.Value != 0) : ((strValue.Length < MinValue.Value) || (strValue.Length > MaxValue.Value)))
                            {
                                error = string.Format(ErrorStrings.TEXT_OUT_OF_RANGE, MaxValue.Value);
                            }

                            break;

                        case SettingTypes.UInt16Num:
                        case SettingTypes.UInt32Num:
                        case SettingTypes.UInt16HexNumber:
                            uint? val;

                            // Only UInt32Num accepts a boxed uint. Every numeric type accepts a
                            // boxed ushort. Any other boxed type fails the range check even when
                            // the number is inside it; for example, an int 5 under UInt16Num with
                            // range 0 to 10 is an error.
                            if ((Type == SettingTypes.UInt32Num) && (Value is uint))
                            {
                                val = (uint)Value;
                            }
                            else if (Value is ushort)
                            {
                                val = (ushort)Value;
                            }
                            else
                            {
                                val = null;
                            }

                            if ((val == null) || (val < MinValue.Value) || (val > MaxValue.Value))
                            {
                                error = string.Format(ErrorStrings.NUMBER_OUT_OF_RANGE, MinValue.Value, MaxValue.Value);
                            }

                            break;
                    }
                }
            }

            // Validate also updates HasValueError, so the flag refreshes only when the indexer is
            // queried for "Value". An external error sets it even when the value itself is valid.
            HasValueError = (!string.IsNullOrEmpty(error) || !string.IsNullOrEmpty(_externalValueError));

            // Return result.
            return error;
        }
        #endregion


        #region Event Handlers

        /// <summary>
        /// Picks up a value change from a dependency setting.
        /// </summary>
        /// <param name="sender">The object raising the event.</param>
        /// <param name="e">Arguments describing the event.</param>
        private void DependencySourcePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!_ignoreDependencyBindingChanges)
            {
                if ((sender is SettingViewModel) && (e != null) && (e.PropertyName != null) && e.PropertyName.Equals("Value"))
                {
                    if (!IsValueEnabled)
                    {
                        // A disabled setting is put back to its default whenever a source value
                        // changes. That covers both a dependency becoming unmet and the value
                        // being disabled directly.
                        if (!Value.EqualsIgnoreType(DefaultValue))
                        {
                            Value = DefaultValue;
                        }
                        else
                        {
                            // Even if values are the same reset the binding by forcing the value to change.
                            _ignoreDependencyBindingChanges = true;
                            RaisePropertyChanged("Value");
                            _ignoreDependencyBindingChanges = false;
                        }
                    }
                    else
                    {
                        // Even if values are the same reset the binding by forcing the value to change.
                        _ignoreDependencyBindingChanges = true;
                        RaisePropertyChanged("Value");
                        _ignoreDependencyBindingChanges = false;
                    }

                    // Enablement is computed from the sources' current values, so both flags are
                    // re-raised after every source change.
                    RaisePropertyChanged("IsNameEnabled");
                    RaisePropertyChanged("IsValueEnabled");
                }
            }
        }

        #endregion
    }
}
