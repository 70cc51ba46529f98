/*
 * Builds the display text for a session from a multi-binding: the first value is the name, the
 * second the URL, and an optional third SessionDisplayItem adds detail lines after them. The
 * details are added only while that item reports a connected session, and they cover reverse
 * connect, the user identity, and the security mode and policy. An empty name is replaced by a
 * placeholder before formatting.
 */
namespace Calrito.Opc.Client.Project.Converters
{
    using System;
    using System.Globalization;
    using System.Text;
    using Calrito.Opc.Client.Converters;
    using Calrito.Opc.Client.Model.Project;
    using Calrito.Opc.Ua.Client;
    using global::Opc.Ua;
    /// <summary>
    ///     Combine multiple items into one string.
    ///     First item should be Session Name; Second item should be Url.
    /// </summary>
    public class SessionNameConvertor : MultiValueConverterMarkupExtension<SessionNameConvertor>
    {
        #region Constants

        /// <summary>
        ///     Use for presenting a Session in Model Project View.
        /// </summary>
        public const string SessionNamePattern = "{0} - {1}{2}";

        #endregion

        #region Fields

        /// <summary>
        /// Placeholder name shown when the first bound value is exactly an empty string.
        /// </summary>
        private string _sessionEmptyName = "<empty>";

        #endregion

        public override object Convert(
            object[] values,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            // The as casts give null for non-string values, which string.Format renders as empty
            // text; the array must hold at least two entries.
            var name = values[0] as string;
            var url = values[1] as string;
            var sessionSecurityProtocol = new StringBuilder();

            if (values.Length > 2)
            {
                var sessionDisplayItem = values[2] as SessionDisplayItem;

                // A missing or disconnected item adds no details, so the third format slot stays
                // empty.
                if (sessionDisplayItem != null && sessionDisplayItem.IsSessionConnected)
                {
                    // session type
                    if (sessionDisplayItem.Session.SessionType == ClientSessionType.ReverseConnect)
                    {
                        sessionSecurityProtocol.AppendFormat("\nReverse Connect Session");
                    }

                    // user identity
                    if (sessionDisplayItem.IsUserAnonymous)
                    {
                        // Each user branch begins and ends with a line break, putting SecurityMode
                        // on its own line; when no branch matches, SecurityMode follows the URL on
                        // the same line.
                        sessionSecurityProtocol.AppendLine("\nUser: Anonymous");
                    }
                    else if (sessionDisplayItem.SelectedUserIdentityType == UserTokenType.UserName)
                    {
                        sessionSecurityProtocol.AppendFormat("\nUser: {0}\n", sessionDisplayItem.UserName);
                    }
                    else if (sessionDisplayItem.SelectedUserIdentityType == UserTokenType.Certificate)
                    {
                        sessionSecurityProtocol.AppendFormat("\nCertificate\n");
                    }
                    // session
                    sessionSecurityProtocol.AppendFormat("SecurityMode: {0}\n", sessionDisplayItem.SelectedSecurityMode);
                    sessionSecurityProtocol.AppendFormat("SecurityPolicy: {0}", sessionDisplayItem.SelectedSecurityPolicy);
                } 
            }

            // A null name from a non-string first value is not replaced and formats as empty, so
            // the text begins with " - ".
            if (name != string.Empty)
            {
                return string.Format(SessionNamePattern, name, url, sessionSecurityProtocol);
            }

            // For an empty name with no details, the text is "<empty> - " followed by the URL.
            return string.Format(SessionNamePattern, this._sessionEmptyName, url, sessionSecurityProtocol);
        }
    }
}
