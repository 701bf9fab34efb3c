/*
 * Marks a UserControlEnum member with a client source, a visibility and the AuthorityType values
 * it is filtered for; ClientStatusFactory reads all three. Every constructor except the last one
 * sets Visibility to Collapsed.
 */
using BaseCore.Enums;
using System;

namespace BaseCore.Model.Authority
{
    /// <summary>
    /// 客户端来源和窗体
    /// </summary>
    public class FilterPermissionsAttribute : Attribute
    {
        /// <summary>
        /// Defaults to the JALLEREN source and to Collapsed for every AuthorityType listed in
        /// exclusion.
        /// </summary>
        public FilterPermissionsAttribute(params AuthorityType[] exclusion)
        {
            this.Exclusion = exclusion;
            this.Visibility = AuthVisibility.Collapsed;
            this.ClientSource = ClientSource.JALLEREN;
        }
        public FilterPermissionsAttribute(ClientSource clientSource, params AuthorityType[] exclusion)
        {
            this.ClientSource = clientSource;
            this.Exclusion = exclusion;
            this.Visibility = AuthVisibility.Collapsed;
        }
        /// <summary>
        /// The name argument is not stored, and ClientSource is left unset, so it keeps the default
        /// value of the ClientSource enum.
        /// </summary>
        public FilterPermissionsAttribute(string name, params AuthorityType[] exclusion)
        {
            this.Exclusion = exclusion;
            this.Visibility = AuthVisibility.Collapsed;
        }

        /// <summary>
        /// The only constructor that can set a visibility other than Collapsed.
        /// </summary>
        public FilterPermissionsAttribute(ClientSource clientSource, AuthVisibility visibility, params AuthorityType[] exclusion)
        {
            this.ClientSource = clientSource;
            this.Visibility = visibility;
            this.Exclusion = exclusion;
        }
        public ClientSource ClientSource { get => clientSource; set => clientSource = value; }
        public AuthVisibility Visibility { get => visibility; set => visibility = value; }
        /// <summary>
        /// Given no types, params yields an empty array rather than null, so outside the Echo case
        /// the member is filtered for no type.
        /// </summary>
        public AuthorityType[] Exclusion { get => exclusion; set => exclusion = value; }
        private ClientSource clientSource;
        private AuthVisibility visibility;
        private AuthorityType[] exclusion;


    }
}
