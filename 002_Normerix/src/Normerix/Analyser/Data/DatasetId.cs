/*
 * Wraps a non-blank string as a dataset key that compares and hashes by that string and converts
 * implicitly to and from string.
 */
using System;

namespace Normerix.Analyser.Data
{
    public readonly struct DatasetId
    {
        public string Value { get; }

        public DatasetId(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
                throw new ArgumentException("DatasetId cannot be null or empty.", nameof(value));
            Value = value;
        }

        public override string ToString() => Value;
        
        public override bool Equals(object obj) => obj is DatasetId other && Value == other.Value;
        
        public override int GetHashCode() => Value.GetHashCode();
        
        public static implicit operator string(DatasetId id) => id.Value;
        /// <summary>
        /// Converting a null, empty or whitespace string throws ArgumentException through the
        /// constructor, so a plain string assignment to a DatasetId can fail at run time.
        /// </summary>
        public static implicit operator DatasetId(string value) => new DatasetId(value);
    }
}
