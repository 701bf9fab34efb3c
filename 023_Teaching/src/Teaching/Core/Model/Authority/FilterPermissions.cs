/*
 * Declares the attribute that lists the authority types a member is excluded for, with the
 * visibility to apply and a client source. Also declares ClientStatus, which gathers
 * name-to-visibility filters for one authority type. ClientStatusFactory reads the attribute from
 * each UserControlEnum value and calls AddFilter for each match. Constructors that take no
 * visibility set Collapsed.
 */
using Teaching.Core.Enums;
using System;
using System.Collections.Generic;

namespace Teaching.Core.Model.Authority
{
    public class FilterPermissionsAttribute : Attribute
    {
        private ClientSource clientSource;
        private AuthVisibility visibility;
        private AuthorityType[] exclusion;
        /// <summary>
        /// With no type arguments, params gives an empty array rather than null, so the factory's
        /// null check passes and nothing is added; ClientSource is JALLEREN here.
        /// </summary>
        public FilterPermissionsAttribute(params AuthorityType[] exclusion)
        {
            this.Exclusion = exclusion;
            Visibility = AuthVisibility.Collapsed;
            ClientSource = ClientSource.JALLEREN;
        }

        public FilterPermissionsAttribute(ClientSource clientSource, params AuthorityType[] exclusion)
        {
            this.ClientSource = clientSource;
            this.Exclusion = exclusion;
            Visibility = AuthVisibility.Collapsed;
        }

        /// <summary>
        /// name is not stored, and ClientSource stays at the enum default instead of JALLEREN.
        /// </summary>
        public FilterPermissionsAttribute(string name, params AuthorityType[] exclusion)
        {
            this.Exclusion = exclusion;
            Visibility = AuthVisibility.Collapsed;
        }

        /// <summary>
        /// The only constructor that takes Visibility as an argument.
        /// </summary>
        public FilterPermissionsAttribute(ClientSource clientSource, AuthVisibility visibility, params AuthorityType[] exclusion)
        {
            this.ClientSource = clientSource;
            this.Visibility = visibility;
            this.Exclusion = exclusion;
        }

        public ClientSource ClientSource { get => clientSource; set => clientSource = value; }
        public AuthVisibility Visibility { get => visibility; set => visibility = value; }
        public AuthorityType[] Exclusion { get => exclusion; set => exclusion = value; }
    }

    public class ClientStatus
    {
        private AuthorityType type;
        private Dictionary<string, AuthVisibility> filters;

        public ClientStatus(AuthorityType type)
        {
            this.type = type;
            filters = new Dictionary<string, AuthVisibility>();
        }

        public AuthorityType Type { get => type;}
        public Dictionary<string, AuthVisibility> Filters { get => filters; }

        public ClientStatus AddFilter(string name) {
            return AddFilter(name,AuthVisibility.Collapsed);
        }
        /// <summary>
        /// Adding a name already present overwrites its visibility, so the last call wins;
        /// returning this allows chained AddFilter calls.
        /// </summary>
        public ClientStatus AddFilter(string name,AuthVisibility visibility)
        {
            if (filters.ContainsKey(name))
            {
                filters[name] = visibility;
            }
            else
            {
                filters.Add(name, visibility);
            }
            return this;
        }
    }
}
