/*
 * User profile that GetCurrentConfigCommand answers with: text fields plus a camera list.
 */
using DALDAREX.Viewer.Common.Features.Cameras;
using System.Collections.Generic;

namespace DALDAREX.Viewer.Common.Features.Users
{
    public class User
    {
        public string Name { get; set; }
        public string Center { get; set; }
        public string UserType { get; set; }
        public string Level { get; set; }
        public string Position { get; set; }
        public string AxsDate { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        /// <summary>
        /// Session limit, session time and log count are kept as strings, so numeric use needs
        /// parsing.
        /// </summary>
        public string SessionLimit { get; set; }
        public string SessionTime { get; set; }
        public string Status { get; set; }
        public string LogCount { get; set; }
        public string OHoldM { get; set; }
        public string Ami { get; set; }
        /// <summary>
        /// Null until assigned; nothing here creates the list.
        /// </summary>
        public List<Camera> Cameras { get; set; }
    }
}
