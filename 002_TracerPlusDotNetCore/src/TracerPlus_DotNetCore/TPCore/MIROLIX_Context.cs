/*
 * Entity Framework Core value converters that keep a property as a string in the model while the
 * column holds a DateTime, decimal or int. Each class pairs a static parsing expression, used on
 * save, with a formatting one, used on read, and passes both to the base constructor.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using MIROLIX.Data;
using MIROLIX.Data.Core;
using System;
using System.Linq.Expressions;

namespace TracerPlus_DotNetCore.TPCore
{
    class DateTimeToStringConverter : ValueConverter<string, DateTime>
    {
        /// <summary>
        /// Used on read: it formats the column value in the invariant culture, so the saving parser
        /// accepts the text again.
        /// </summary>
        private static Expression<Func<DateTime, string>> FromDateTime = x => x.ToString(System.Globalization.CultureInfo.InvariantCulture);
        /// <summary>
        /// Parsing uses the invariant culture, as reading does, so the text read back parses to the same date.
        /// </summary>
        private static Expression<Func<string, DateTime>> ToDateTime = x => DateTime.Parse(x, System.Globalization.CultureInfo.InvariantCulture);
        /// <summary>
        /// The base constructor takes the save direction (string to DateTime) before the read
        /// direction.
        /// </summary>
        public DateTimeToStringConverter(ConverterMappingHints mappingHints = null) : base(ToDateTime, FromDateTime, mappingHints)
        {

        }
    }

    class DecimalToStringConverter : ValueConverter<string, decimal>
    {
        private static Expression<Func<decimal, string>> FromDecimal = x => x.ToString(System.Globalization.CultureInfo.InvariantCulture);
        /// <summary>
        /// An unparsable string throws FormatException when saving. Both directions use the invariant culture.
        /// </summary>
        private static Expression<Func<string, decimal>> ToDecimal = x => decimal.Parse(x, System.Globalization.CultureInfo.InvariantCulture);
        public DecimalToStringConverter(ConverterMappingHints mappingHints = null) : base(ToDecimal, FromDecimal, mappingHints)
        {

        }
    }

    class IntToStringConverter : ValueConverter<string, int>
    {
        private static Expression<Func<int, string>> FromInt = x => x.ToString();
        /// <summary>
        /// Text that is not a whole number within int range throws when saving.
        /// </summary>
        private static Expression<Func<string, int>> ToInt = x => int.Parse(x);
        public IntToStringConverter(ConverterMappingHints mappingHints = null) : base(ToInt, FromInt, mappingHints)
        {

        }
    }
}
