/*
 * Calls an OPC UA method through a session and turns the output arguments into an
 * OutArgumentsContext holding error, info and warning text. Output element 0 is read as an integer
 * status and element 1 as an array of localized messages, and any further elements are ignored.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Opc.Ua;
using Calrito.Opc.Ua.Client;

namespace Calrito.Opc.Client.Services
{
    public class MethodService : IMethodService
    {
        MethodService() {}

        public static IMethodService Instance = new MethodService();

        #region IMethodService Members

        public StatusCode CallMethod(ClientSession session, NodeId parentNodeId, NodeId methodNodeId, IList<object> args, out IList<object> outputArgs)
        {
            // A null session raises NullReferenceException, with the parameter name as its
            // message, before any call is made.
            if (session == null)
            {
                throw new NullReferenceException("session");
            }

            return session.Call(parentNodeId, methodNodeId, args, out outputArgs);
        }

        public OutArgumentsContext HandleOutputArguments(StatusCode statusCode, IList<object> outputArguments)
        {
            var context = new OutArgumentsContext();

            // A bad call status is reported by its browse name only when no outputs came back;
            // when outputs are present the status is not consulted.
            if (StatusCode.IsGood(statusCode) == false && outputArguments.Count == 0)
            {
                context.Error = StatusCodes.GetBrowseName(statusCode.Code);
                return context;
            }

            if (outputArguments.Count > 0)
            {
                var errorSb = new StringBuilder();
                var infoSb = new StringBuilder();

                for (int i = 0; i < outputArguments.Count; i++)
                {
                    var arg = outputArguments[i];
                    if (i == 0)
                    {
                        // Element 0 must be a boxed int for this cast, and it is read before
                        // element 1, so the branch below already knows it.
                        context.StatusCode = (int)arg;
                    }
                    if (i == 1)
                    {
                        var messages = arg as LocalizedText[];
                        if (messages != null)
                        {
                            foreach (var message in messages)
                            {
                                // A nonzero status makes every message an error line. With zero,
                                // each message becomes an info line, and one whose text before the
                                // first colon contains "Warning" also adds a warning, so "Warning:
                                // low" gives " low".
                                if (context.StatusCode != 0)
                                {
                                    errorSb.AppendLine(message.Text);
                                }
                                else if (context.StatusCode == 0)
                                {
                                    var warning = context.GetWarningFromSource(message.Text);
                                    if (!string.IsNullOrEmpty(warning))
                                    {
                                        context.Warnings.Add(warning);
                                    }
                                    infoSb.AppendLine(message.Text);
                                }
                            }
                        }
                        if (errorSb.Length > 0)
                        {
                            context.Error = errorSb.ToString();
                        }
                        if (infoSb.Length > 0)
                        {
                            context.Info = infoSb.ToString();
                        }
                    }
                }
            }

            return context;
        }

        #endregion
    }
}
