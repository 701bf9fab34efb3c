/*
 * Groups a word class with its list of meaning strings.
 */
using System.Collections.Generic;

namespace JalleRen.ApiHub.Model.EnglishDictionary
{
    public class BaseMeaning
    {
        public List<string> Means
        {
            get; set;
        }
        public string WordClass
        {
            get; set;
        }
    }
}
