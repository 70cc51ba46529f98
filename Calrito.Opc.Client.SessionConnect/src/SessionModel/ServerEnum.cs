/*
 * Builds a flat list of network resource texts when constructed, and separately lists servers on
 * request. The constructor opens a WNet enumeration at the given root, reads entries in
 * buffer-sized batches and appends each as a text to the list that GetEnumerator returns. During
 * that same walk, top-level entries of the chosen display type are opened and their children
 * appended right after them. GetServerList is independent of that list: one NetServerEnum call,
 * whose returned entries are copied into managed structs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Calrito.Opc.Client.SessionConnect.SessionModel
{
    /// <summary>
    /// Enumerates the network through Windows (mpr.dll, netapi32.dll): the networks and their
    /// domains as "name|display type" texts, and the computers of a domain. Where these calls
    /// cannot be made, as on a system without them, it enumerates nothing.
    /// </summary>
    internal class ServerEnum : IEnumerable
    {
        /// <summary>
        /// Passing -1 as prefmaxlen lets NetServerEnum allocate as much as it needs, so a
        /// successful call returns its entries in one buffer.
        /// </summary>
        private const int MAX_PREFERRED_LENGTH = -1;

        /// <summary>
        /// Filled only in the constructor, in walk order: a parent's text comes directly before the
        /// texts of its children.
        /// </summary>
        private readonly List<string> _items = new List<string>();

        /// <summary>
        /// Declared as a class so that null can be passed to WNetOpenEnum for the network's top;
        /// field order and Unicode strings follow the native layout that the entries are read from.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private class NETRESOURCE
        {
            public ResourceScope dwScope;
            public ResourceType dwType;
            public ResourceDisplayType dwDisplayType;
            public ResourceUsage dwUsage;
            public string lpLocalName;
            public string lpRemoteName;
            public string lpComment;
            public string lpProvider;
        }

        [DllImport("mpr.dll", CharSet = CharSet.Unicode)]
        private static extern int WNetOpenEnum(ResourceScope dwScope, ResourceType dwType, ResourceUsage dwUsage, NETRESOURCE lpNetResource, out IntPtr lphEnum);

        [DllImport("mpr.dll", CharSet = CharSet.Unicode)]
        private static extern int WNetEnumResource(IntPtr hEnum, ref int lpcCount, IntPtr lpBuffer, ref int lpBufferSize);

        [DllImport("mpr.dll")]
        private static extern int WNetCloseEnum(IntPtr hEnum);

        [DllImport("netapi32.dll", CharSet = CharSet.Unicode)]
        private static extern int NetServerEnum(string servername, int level, out IntPtr bufptr, int prefmaxlen, out int entriesread, out int totalentries, SV_101_TYPES servertype, string domain, IntPtr resumeHandle);

        [DllImport("netapi32.dll")]
        private static extern int NetApiBufferFree(IntPtr buffer);

        /// <summary>
        /// Enumerates the resources under the named one (the top of the network when empty), and
        /// the children of those of the given display type.
        /// </summary>
        public ServerEnum(ResourceScope scope, ResourceType type, ResourceUsage usage, ResourceDisplayType displayType, string remoteName)
        {
            try
            {
                // An empty or null name gives a null root.
                NETRESOURCE root = string.IsNullOrEmpty(remoteName) ? null : new NETRESOURCE { lpRemoteName = remoteName };
                Enumerate(root, scope, type, usage, displayType);
            }
            catch (DllNotFoundException)
            {
            }
            catch (EntryPointNotFoundException)
            {
            }
        }

        private void Enumerate(NETRESOURCE parent, ResourceScope scope, ResourceType type, ResourceUsage usage, ResourceDisplayType displayType)
        {
            IntPtr handle;
            // Any nonzero result, such as for an unknown name, adds nothing for this level.
            if (WNetOpenEnum(scope, type, usage, parent, out handle) != 0)
            {
                return;
            }

            int bufferSize = 16384;
            IntPtr buffer = Marshal.AllocHGlobal(bufferSize);
            try
            {
                while (true)
                {
                    // A count of -1 asks for as many entries as fit in the buffer.
                    int count = -1;
                    int size = bufferSize;
                    // Any nonzero result ends the loop: the no-more-items code, but also a buffer
                    // too small for the next entry.
                    if (WNetEnumResource(handle, ref count, buffer, ref size) != 0)
                    {
                        break;
                    }

                    for (int i = 0; i < count; i++)
                    {
                        NETRESOURCE resource = new NETRESOURCE();
                        // Entry i starts i times the struct size past the buffer's start; with a
                        // struct size of 64, entry 2 starts 128 bytes in.
                        Marshal.PtrToStructure(new IntPtr(buffer.ToInt64() + i * Marshal.SizeOf(typeof(NETRESOURCE))), resource);
                        _items.Add(resource.lpRemoteName + "|" + resource.dwDisplayType);
                        // Only the top-level call has a null parent, so the walk goes one level
                        // deep: matching networks are opened for their domains, but those domains
                        // are not opened.
                        if (parent == null && resource.dwDisplayType == displayType)
                        {
                            Enumerate(resource, scope, type, usage, displayType);
                        }
                    }
                }
            }
            finally
            {
                // Runs also when a call throws, so the buffer and the handle are released on every
                // path.
                Marshal.FreeHGlobal(buffer);
                WNetCloseEnum(handle);
            }
        }

        public IEnumerator GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        /// <summary>
        /// The computers of the given type in the domain; none where they cannot be listed.
        /// </summary>
        public static List<SERVER_INFO_101> GetServerList(SV_101_TYPES type, string domain)
        {
            List<SERVER_INFO_101> servers = new List<SERVER_INFO_101>();
            try
            {
                IntPtr buffer;
                int read, total;
                // Entries are copied only on success; read may be lower than total.
                if (NetServerEnum(null, 101, out buffer, MAX_PREFERRED_LENGTH, out read, out total, type, domain, IntPtr.Zero) == 0)
                {
                    for (int i = 0; i < read; i++)
                    {
                        servers.Add((SERVER_INFO_101)Marshal.PtrToStructure(new IntPtr(buffer.ToInt64() + i * Marshal.SizeOf(typeof(SERVER_INFO_101))), typeof(SERVER_INFO_101)));
                    }
                }

                // Checked separately from success, so a returned buffer is released even when the
                // call reported an error.
                if (buffer != IntPtr.Zero)
                {
                    NetApiBufferFree(buffer);
                }
            }
            catch (DllNotFoundException)
            {
            }
            catch (EntryPointNotFoundException)
            {
            }

            return servers;
        }
    }
}
