/*
 * Holds the filter set for one AuthorityType: a map from control name to visibility, filled
 * through chainable AddFilter calls.
 */
using System;
using System.Collections.Generic;
using JalleRen.Core.Model.Authority;

namespace BaseCore.Model.Authority
{
    public class ClientStatus
    {
        private AuthorityType type;
        private Dictionary<string, AuthVisibility> filters;

        public ClientStatus(AuthorityType type)
        {
            this.type = type;
            this.filters = new Dictionary<string, AuthVisibility>();
        }

        public AuthorityType Type
        {
            get
            {
                return type;
            }
        }

        /// <summary>
        /// Returns the live dictionary itself, so changes made by callers affect this status and
        /// every holder of it.
        /// </summary>
        public Dictionary<string, AuthVisibility> Filters
        {
            get
            {
                return filters;
            }
        }

        public ClientStatus AddFilter(string name)
        {
            return this.AddFilter(name, AuthVisibility.Collapsed);
        }

        /// <summary>
        /// Adding a name that is already present overwrites its visibility instead of throwing, and
        /// the method returns this so calls can be chained.
        /// </summary>
        public ClientStatus AddFilter(string name, AuthVisibility visibility)
        {
            if (this.filters.ContainsKey(name))
            {
                this.filters[name] = visibility;
            }
            else
            {
                this.filters.Add(name, visibility);
            }
            return this;
        }
    }
}
