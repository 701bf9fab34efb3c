/*
 * Attribute carrying a list of AuthorityType values to exclude, together with a client source and
 * a visibility setting. The constructors differ only in which of these the caller supplies, and
 * visibility defaults to Collapsed unless it is given.
 */
using JalleRen.Core.Enums;
using System;

namespace JalleRen.Core.Model.Authority
{
    public class FilterPermissionsAttribute : Attribute
    {
        private ClientSource clientSource;
        private AuthVisibility visibility;
        /// <summary>
        /// Because every constructor takes the types through params, a usage that names no
        /// authority types stores an empty array rather than null.
        /// </summary>
        private AuthorityType[] exclusion;

        /// <summary>
        /// Defaults are Collapsed visibility and the JALLEREN client source.
        /// </summary>
        public FilterPermissionsAttribute(params AuthorityType[] exclusion
          )
        {
            Exclusion = exclusion;
            Visibility = AuthVisibility.Collapsed;
            ClientSource = ClientSource.JALLEREN;
        }

        /// <summary>
        /// Visibility still defaults to Collapsed here.
        /// </summary>
        public FilterPermissionsAttribute(ClientSource clientSource, params AuthorityType[] exclusion)
        {
            ClientSource = clientSource;
            Exclusion = exclusion;
            Visibility = AuthVisibility.Collapsed;
        }

        /// <summary>
        /// The name argument is not stored, and ClientSource stays at the enum's zero value instead
        /// of JALLEREN.
        /// </summary>
        public FilterPermissionsAttribute(string name, params AuthorityType[] exclusion
          )
        {
            Exclusion = exclusion;
            Visibility = AuthVisibility.Collapsed;
        }

        /// <summary>
        /// Only constructor where the caller chooses the visibility.
        /// </summary>
        public FilterPermissionsAttribute(ClientSource clientSource, AuthVisibility visibility, params AuthorityType[] exclusion)
        {
            ClientSource = clientSource;
            Visibility = visibility;
            Exclusion = exclusion;
        }

        /// <summary>
        /// Public setters also let named arguments in an attribute usage override the constructor
        /// values.
        /// </summary>
        public ClientSource ClientSource
        {
            get { return clientSource; }
            set { clientSource = value; }
        }

        public AuthVisibility Visibility
        {
            get { return visibility; }
            set { visibility = value; }
        }

        public AuthorityType[] Exclusion
        {
            get { return exclusion; }
            set { exclusion = value; }
        }
    }
}
