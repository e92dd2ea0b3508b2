/*
 * Stores a measured quantity both as a nullable number and as text, with its unit. The Value
 * getter falls back to parsing the text when no number is held, and the setter turns infinite
 * values into null.
 */
using System;
using TalsaTix.Mobile.Core.WebApi.Shared.Extensions;
using Newtonsoft.Json;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Helpers
{
    [Serializable]
    public class DtoUnitOfMeasure : DtoBase
    {
        private Double? _value;
        public DtoUnitOfMeasure()
        {
            _value = null;
            StringValue = null;
            Unit = String.Empty;
        }

        public DtoUnitOfMeasure(double? value, string unit)
        {
            Value = value;
            Unit = unit;
            StringValue = value.ToNullString();
        }

        public DtoUnitOfMeasure(string stringValue, string unit)
        {
            StringValue = stringValue;
            Unit = unit;
            Value = stringValue.ToDoubleNullable();
        }

        #region Properties

        public string Unit { get; set; }

        public Double? Value
        {
            get
            {
                // A stored number wins even if StringValue was changed later, so the two can
                // disagree. With no stored number, blank text gives null.
                if (_value.HasValue)
                    return _value.Value;
                if (String.IsNullOrWhiteSpace(StringValue))
                    return null;
                return _value ??  StringValue.ToDoubleNullable();
            }
            set
            {
                _value = value;
                // Positive or negative infinity is stored as null, so a later read of Value falls
                // back to parsing StringValue.
                if(value.HasValue && Double.IsInfinity(value.Value))
                    _value = null;
            }
        }

        public String StringValue { get; set; }

        public Boolean Extended { get; set; }
        #endregion
    }
}
