/*
 * Maps language codes to localized text, with en-US as the default language. IsValid reports
 * whether an en-US entry exists, and Default reads it, throwing KeyNotFoundException when it is
 * absent.
 */
using System.Collections.Generic;
using System;

namespace ChainWeb.Shell.Contracts.Common
{
    public class ResourceStrings : Dictionary<string, string>
    {
        public const string DefaultLanguageCode = "en-US";
        public const string NorwegianLanguageCode = "nb-NO";
        public const string SwedishLanguageCode = "sv-SE";

        /// <summary>
        /// The comparer ignores case, so "EN-us" and "en-US" are the same key.
        /// </summary>
        public ResourceStrings() 
            : base(StringComparer.InvariantCultureIgnoreCase)
        {
        }

        /// <summary>
        /// Chains to this() for case-insensitive keys; Add throws ArgumentException if a
        /// translation repeats a language, including "en-us" against the default.
        /// </summary>
        public ResourceStrings(string defaultValue, params (string language, string value)[] translations)
            :this()
        {
            Add(DefaultLanguageCode, defaultValue);
            
            foreach (var (language, value) in translations)
            {
                Add(language, value);
            }
        }

        /// <summary>
        /// Does not chain to this(), so keys use the default case-sensitive comparer.
        /// </summary>
        public ResourceStrings(Dictionary<string, string> translations)
        {
            foreach (KeyValuePair<string,string> keyValuePair in translations)
            {
                Add(keyValuePair.Key, keyValuePair.Value);
            }
        }

        /// <summary>
        /// Skips null or empty values, so ("Save", "", "Spara") yields only en-US and sv-SE; keys
        /// are case-sensitive here too.
        /// </summary>
        public ResourceStrings(string enValue, string noValue, string svValue)
        {
            if (!string.IsNullOrEmpty(enValue))
            {
                Add(DefaultLanguageCode, enValue);
            }
            if (!string.IsNullOrEmpty(noValue))
            {
                Add(NorwegianLanguageCode, noValue);
            }
            if (!string.IsNullOrEmpty(svValue))
            {
                Add(SwedishLanguageCode, svValue);
            }
        }


        public string Default => this[DefaultLanguageCode];


        public bool IsValid()
        {
            return ContainsKey(DefaultLanguageCode);
        }
    }
}
