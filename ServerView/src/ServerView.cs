/*
 * Shows a running OPC UA server's sessions and subscriptions. Initialize stores the server, lists
 * its distinct endpoint URLs and starts a one-second timer whose tick refreshes the status labels
 * and both list views. A ServerStopping handler, hooked only for a SampleServer, stops the timer
 * and clears the lists. Display strings come from StringLookup.GetString, which checks a cache and
 * otherwise reads an entry from an embedded resource. The first load opens that resource, reads
 * key material and derives a seed; each load then seeks to a position computed from the id and
 * seed, unmasks the bytes, may decompress them and caches the text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Opc.Ua;
using Opc.Ua.Sample;
using Opc.Ua.Server;

/// <summary>
/// The timer starts disabled and is enabled only by Initialize, so nothing is polled before a
/// server is attached.
/// </summary>
public sealed class ServerView : UserControl
{
    /// <summary>
    /// Builds the child controls only; Initialize must follow before any data appears.
    /// </summary>
    public ServerView()
    {
        InitializeComponent();
    }

    public void Initialize(StandardServer server, ApplicationConfiguration configuration)
    {
        _server = server;

        SampleServer sampleServer = _server as SampleServer;
        if (sampleServer != null)
        {
            // Only a SampleServer has its ServerStopping handled here; for any other
            // StandardServer nothing in this control disables the timer once it is started.
            sampleServer.ServerStopping += OnServerStopping;
        }

        _configuration = configuration;
        // _server is assigned above, so the first tick already has a server to read.
        updateTimer.Enabled = true;
        comboBox1.Items.Clear();

        // The cast requires GetEndpoints to return a List<EndpointDescription>; any other
        // collection type throws InvalidCastException here.
        foreach (EndpointDescription endpoint in (List<EndpointDescription>)_server.GetEndpoints())
        {
            // Endpoints can share a URL, so FindStringExact keeps each URL once: two endpoints on
            // the same URL add a single item.
            if (comboBox1.FindStringExact(endpoint.EndpointUrl) == -1)
            {
                comboBox1.Items.Add(endpoint.EndpointUrl);
            }
        }

        // With no endpoints the combo box stays empty and nothing is selected.
        if (comboBox1.Items.Count > 0)
        {
            comboBox1.SelectedIndex = 0;
        }
    }

    /// <summary>
    /// Disabling the timer first stops further ticks, so the cleared lists are not refilled, and
    /// the state label is set to Shutdown directly because CurrentInstance is no longer polled.
    /// </summary>
    private void OnServerStopping(object sender, EventArgs e)
    {
        updateTimer.Enabled = false;
        _sessionsLv.Items.Clear();
        _subscriptionsLv.Items.Clear();
        toolStripStatusLabel2.Text = ServerState.Shutdown.ToString();
    }

    /// <summary>
    /// Rebuilds the list from scratch on each tick, so rows of closed sessions vanish; each row
    /// holds the session name, identity display name, id and last client contact time.
    /// </summary>
    private void UpdateSessions()
    {
        _sessionsLv.Items.Clear();

        IList<Session> sessions = _server.CurrentInstance.SessionManager.GetSessions();

        for (int ii = 0; ii < sessions.Count; ii++)
        {
            Session session = sessions[ii];
            // Holding DiagnosticsLock keeps the session's diagnostics from changing while one row
            // is read from them.
            lock (session.DiagnosticsLock)
            {
                ListViewItem item = new ListViewItem(session.SessionDiagnostics.SessionName);

                // A session without an identity still gets an empty cell, so the later sub-items
                // stay under their own columns.
                if (session.Identity != null)
                {
                    item.SubItems.Add(session.Identity.DisplayName);
                }
                else
                {
                    item.SubItems.Add(String.Empty);
                }

                item.SubItems.Add(String.Format(StringLookup.GetString(1916963381), session.Id));
                // ToLocalTime puts the contact time in the machine's time zone, matching the clock
                // shown in the status bar.
                item.SubItems.Add(String.Format(StringLookup.GetString(1916963531), session.SessionDiagnostics.ClientLastContactTime.ToLocalTime()));
                _sessionsLv.Items.Add(item);
            }
        }

        // A width of -2 is the ListView's automatic sizing value, replacing the designer widths on
        // every refresh.
        for (int ii = 0; ii < _sessionsLv.Columns.Count; ii++)
        {
            _sessionsLv.Columns[ii].Width = -2;
        }
    }

    /// <summary>
    /// Same rebuild pattern as UpdateSessions: one row per subscription with its id, publishing
    /// interval, monitored item count and next sequence number.
    /// </summary>
    private void UpdateSubscriptions()
    {
        _subscriptionsLv.Items.Clear();

        IList<Subscription> subscriptions = _server.CurrentInstance.SubscriptionManager.GetSubscriptions();

        for (int ii = 0; ii < subscriptions.Count; ii++)
        {
            Subscription subscription = subscriptions[ii];
            ListViewItem item = new ListViewItem(subscription.Id.ToString());
            // The int cast truncates the interval, so 250.7 shows as 250.
            item.SubItems.Add(String.Format(StringLookup.GetString(1916963381), (int)subscription.PublishingInterval));
            item.SubItems.Add(String.Format(StringLookup.GetString(1916963381), subscription.MonitoredItemCount));
            // Only NextSequenceNumber comes from the diagnostics object, so only that read is
            // taken under DiagnosticsLock.
            lock (subscription.DiagnosticsLock)
            {
                item.SubItems.Add(String.Format(StringLookup.GetString(1916963381), subscription.Diagnostics.NextSequenceNumber));
            }
            _subscriptionsLv.Items.Add(item);
        }

        for (int ii = 0; ii < _subscriptionsLv.Columns.Count; ii++)
        {
            _subscriptionsLv.Columns[ii].Width = -2;
        }
    }

    /// <summary>
    /// A Windows Forms timer raises Tick on the UI thread, so the list views are updated directly;
    /// the order is state label, clock, sessions, then subscriptions.
    /// </summary>
    private void OnUpdateTimerTick(object sender, EventArgs e)
    {
        // Any exception ends this tick silently; one thrown in UpdateSessions also skips
        // UpdateSubscriptions, and the next tick tries everything again.
        try
        {
            toolStripStatusLabel2.Text = _server.CurrentInstance.CurrentState.ToString();
            toolStripStatusLabel3.Text = String.Format(StringLookup.GetString(1916963531), DateTime.Now);
            UpdateSessions();
            UpdateSubscriptions();
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// updateTimer was created with the components container, so disposing the container disposes
    /// the timer too.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Lays out a top panel holding the endpoint combo box, a status strip, and a horizontal split
    /// container with the sessions list above and the subscriptions list below. Every name and
    /// caption goes through StringLookup, so the first call here loads the string resource.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        this.splitContainer1 = new System.Windows.Forms.SplitContainer();
        this.groupBox2 = new System.Windows.Forms.GroupBox();
        this._sessionsLv = new System.Windows.Forms.ListView();
        this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
        this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
        this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
        this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
        this.groupBox1 = new System.Windows.Forms.GroupBox();
        this._subscriptionsLv = new System.Windows.Forms.ListView();
        this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
        this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
        this.columnHeader7 = new System.Windows.Forms.ColumnHeader();
        this.columnHeader8 = new System.Windows.Forms.ColumnHeader();
        this.panel1 = new System.Windows.Forms.Panel();
        this.label1 = new System.Windows.Forms.Label();
        this.comboBox1 = new System.Windows.Forms.ComboBox();
        this.statusStrip1 = new System.Windows.Forms.StatusStrip();
        this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
        this.toolStripStatusLabel2 = new System.Windows.Forms.ToolStripStatusLabel();
        this.toolStripStatusLabel3 = new System.Windows.Forms.ToolStripStatusLabel();
        this.updateTimer = new System.Windows.Forms.Timer(this.components);
        this.splitContainer1.Panel1.SuspendLayout();
        this.splitContainer1.Panel2.SuspendLayout();
        this.splitContainer1.SuspendLayout();
        this.groupBox2.SuspendLayout();
        this.groupBox1.SuspendLayout();
        this.panel1.SuspendLayout();
        this.statusStrip1.SuspendLayout();
        this.SuspendLayout();
        // splitContainer1
        this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
        this.splitContainer1.Location = new System.Drawing.Point(0, 32);
        this.splitContainer1.Name = StringLookup.GetString(1916963542);
        this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
        // splitContainer1.Panel1
        this.splitContainer1.Panel1.Controls.Add(this.groupBox2);
        this.splitContainer1.Panel1.Padding = new System.Windows.Forms.Padding(2);
        // splitContainer1.Panel2
        this.splitContainer1.Panel2.Controls.Add(this.groupBox1);
        this.splitContainer1.Panel2.Padding = new System.Windows.Forms.Padding(2);
        this.splitContainer1.Size = new System.Drawing.Size(532, 291);
        this.splitContainer1.SplitterDistance = 131;
        this.splitContainer1.TabIndex = 3;
        // groupBox2
        this.groupBox2.Controls.Add(this._sessionsLv);
        this.groupBox2.Dock = System.Windows.Forms.DockStyle.Fill;
        this.groupBox2.Location = new System.Drawing.Point(2, 2);
        this.groupBox2.Name = StringLookup.GetString(1916963563);
        this.groupBox2.Size = new System.Drawing.Size(528, 127);
        this.groupBox2.TabIndex = 2;
        this.groupBox2.TabStop = false;
        this.groupBox2.Text = StringLookup.GetString(1916963576);
        // _sessionsLv
        this._sessionsLv.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
        this.columnHeader1,
        this.columnHeader2,
        this.columnHeader3,
        this.columnHeader4});
        this._sessionsLv.Dock = System.Windows.Forms.DockStyle.Fill;
        this._sessionsLv.FullRowSelect = true;
        this._sessionsLv.Location = new System.Drawing.Point(3, 16);
        this._sessionsLv.Name = StringLookup.GetString(1916963467);
        this._sessionsLv.Size = new System.Drawing.Size(522, 108);
        this._sessionsLv.TabIndex = 0;
        this._sessionsLv.UseCompatibleStateImageBehavior = false;
        this._sessionsLv.View = System.Windows.Forms.View.Details;
        // columnHeader1
        this.columnHeader1.Text = StringLookup.GetString(1916963480);
        this.columnHeader1.Width = 101;
        // columnHeader2
        this.columnHeader2.Text = StringLookup.GetString(1916963496);
        this.columnHeader2.Width = 90;
        // columnHeader3
        this.columnHeader3.Text = StringLookup.GetString(1916963519);
        this.columnHeader3.Width = 90;
        // columnHeader4
        this.columnHeader4.Text = StringLookup.GetString(1916963506);
        this.columnHeader4.Width = 126;
        // groupBox1
        this.groupBox1.Controls.Add(this._subscriptionsLv);
        this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
        this.groupBox1.Location = new System.Drawing.Point(2, 2);
        this.groupBox1.Name = StringLookup.GetString(1916963649);
        this.groupBox1.Size = new System.Drawing.Size(528, 152);
        this.groupBox1.TabIndex = 1;
        this.groupBox1.TabStop = false;
        this.groupBox1.Text = StringLookup.GetString(1916963691);
        // _subscriptionsLv
        this._subscriptionsLv.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
        this.columnHeader5,
        this.columnHeader6,
        this.columnHeader7,
        this.columnHeader8});
        this._subscriptionsLv.Dock = System.Windows.Forms.DockStyle.Fill;
        this._subscriptionsLv.FullRowSelect = true;
        this._subscriptionsLv.Location = new System.Drawing.Point(3, 16);
        this._subscriptionsLv.Name = StringLookup.GetString(1916963703);
        this._subscriptionsLv.Size = new System.Drawing.Size(522, 133);
        this._subscriptionsLv.TabIndex = 1;
        this._subscriptionsLv.UseCompatibleStateImageBehavior = false;
        this._subscriptionsLv.View = System.Windows.Forms.View.Details;
        // columnHeader5
        this.columnHeader5.Text = StringLookup.GetString(1916963585);
        this.columnHeader5.Width = 90;
        // columnHeader6
        this.columnHeader6.Text = StringLookup.GetString(1916963626);
        this.columnHeader6.Width = 101;
        // columnHeader7
        this.columnHeader7.Text = StringLookup.GetString(1916963632);
        this.columnHeader7.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
        this.columnHeader7.Width = 126;
        // columnHeader8
        this.columnHeader8.Text = StringLookup.GetString(1916963777);
        this.columnHeader8.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
        // panel1
        this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
        this.panel1.Controls.Add(this.label1);
        this.panel1.Controls.Add(this.comboBox1);
        this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
        this.panel1.Location = new System.Drawing.Point(0, 0);
        this.panel1.Name = StringLookup.GetString(1916963794);
        this.panel1.Padding = new System.Windows.Forms.Padding(2, 0, 2, 0);
        this.panel1.Size = new System.Drawing.Size(532, 32);
        this.panel1.TabIndex = 4;
        // label1
        this.label1.AutoSize = true;
        this.label1.Location = new System.Drawing.Point(0, 7);
        this.label1.Name = StringLookup.GetString(1916963810);
        this.label1.Size = new System.Drawing.Size(113, 13);
        this.label1.TabIndex = 2;
        this.label1.Text = StringLookup.GetString(1916963824);
        this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        // comboBox1
        this.comboBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                    | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
        this.comboBox1.FormattingEnabled = true;
        this.comboBox1.Location = new System.Drawing.Point(119, 4);
        this.comboBox1.Name = StringLookup.GetString(1916963735);
        this.comboBox1.Size = new System.Drawing.Size(406, 21);
        this.comboBox1.TabIndex = 1;
        // statusStrip1
        this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.toolStripStatusLabel1,
        this.toolStripStatusLabel2,
        this.toolStripStatusLabel3});
        this.statusStrip1.Location = new System.Drawing.Point(0, 323);
        this.statusStrip1.Name = StringLookup.GetString(1916963755);
        this.statusStrip1.Size = new System.Drawing.Size(532, 22);
        this.statusStrip1.TabIndex = 5;
        this.statusStrip1.Text = StringLookup.GetString(1916963771);
        // toolStripStatusLabel1
        this.toolStripStatusLabel1.Name = StringLookup.GetString(1916962886);
        this.toolStripStatusLabel1.Size = new System.Drawing.Size(42, 17);
        this.toolStripStatusLabel1.Text = StringLookup.GetString(1916962899);
        // toolStripStatusLabel2
        this.toolStripStatusLabel2.Name = StringLookup.GetString(1916962917);
        this.toolStripStatusLabel2.Size = new System.Drawing.Size(52, 17);
        this.toolStripStatusLabel2.Text = StringLookup.GetString(1916962929);
        // toolStripStatusLabel3
        this.toolStripStatusLabel3.Name = StringLookup.GetString(1916962819);
        this.toolStripStatusLabel3.Size = new System.Drawing.Size(49, 17);
        this.toolStripStatusLabel3.Text = StringLookup.GetString(1916962862);
        // updateTimer
        this.updateTimer.Interval = 1000;
        this.updateTimer.Tick += new System.EventHandler(this.OnUpdateTimerTick);
        // ServerView
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.splitContainer1);
        this.Controls.Add(this.statusStrip1);
        this.Controls.Add(this.panel1);
        this.Name = StringLookup.GetString(1916962849);
        this.Size = new System.Drawing.Size(532, 345);
        this.splitContainer1.Panel1.ResumeLayout(false);
        this.splitContainer1.Panel2.ResumeLayout(false);
        this.splitContainer1.ResumeLayout(false);
        this.groupBox2.ResumeLayout(false);
        this.groupBox1.ResumeLayout(false);
        this.panel1.ResumeLayout(false);
        this.panel1.PerformLayout();
        this.statusStrip1.ResumeLayout(false);
        this.statusStrip1.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();
    }
    /// <summary>
    /// Assigned by Initialize before the timer is enabled, so ticks never see it unset.
    /// </summary>
    private StandardServer _server;
    private ApplicationConfiguration _configuration;
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.SplitContainer splitContainer1;
    private GroupBox groupBox2;
    private ListView _sessionsLv;
    private ColumnHeader columnHeader1;
    private ColumnHeader columnHeader2;
    private ColumnHeader columnHeader3;
    private ColumnHeader columnHeader4;
    private GroupBox groupBox1;
    private ListView _subscriptionsLv;
    private ColumnHeader columnHeader5;
    private ColumnHeader columnHeader6;
    private ColumnHeader columnHeader7;
    private ColumnHeader columnHeader8;
    private Panel panel1;
    private Label label1;
    private ComboBox comboBox1;
    private StatusStrip statusStrip1;
    private ToolStripStatusLabel toolStripStatusLabel1;
    /// <summary>
    /// Shows CurrentInstance.CurrentState on each tick, or Shutdown after ServerStopping.
    /// </summary>
    private ToolStripStatusLabel toolStripStatusLabel2;
    /// <summary>
    /// Shows the local time at which the latest tick started.
    /// </summary>
    private ToolStripStatusLabel toolStripStatusLabel3;
    /// <summary>
    /// Interval 1000 drives OnUpdateTimerTick; off until Initialize enables it.
    /// </summary>
    private System.Windows.Forms.Timer updateTimer;
}

internal static partial class StringLookup
{
    /// <summary>
    /// Read from the resource header when its first short is nonzero; when set, every entry uses it
    /// instead of a per-entry key. Cleared once the cache is full.
    /// </summary>
    private static byte[] s_sharedKey;
    /// <summary>
    /// Built up during the first load; later branches compare it against fixed values to choose how
    /// an entry is decoded.
    /// </summary>
    private static int s_state;
    /// <summary>
    /// Per-entry key length used when there is no shared key; -1 means each entry stores its own
    /// length before its key.
    /// </summary>
    private static short s_keyLength;
    /// <summary>
    /// Derived on the first load and reused by later loads for entry positions and key unmasking.
    /// </summary>
    private static int s_seed;
    /// <summary>
    /// Decoded strings by id; reaching 62 entries closes the resource.
    /// </summary>
    private static StringCache s_cache;
    /// <summary>
    /// Set by the static constructor; consumed and zeroed by the first load.
    /// </summary>
    private static int s_initialSeed;
    /// <summary>
    /// Caller classification recorded by the static constructor; the first load tests it against a
    /// mask.
    /// </summary>
    private static LookupFlags s_flags;
    /// <summary>
    /// Null before the first load and again once 62 strings are cached.
    /// </summary>
    private static BinaryStreamReader s_reader;
    /// <summary>
    /// The executing assembly's public key token, or null when it has none; XORed over decoded data
    /// when s_state allows.
    /// </summary>
    private static byte[] s_publicKeyToken;

    /// <summary>
    /// Runs before the first GetString and inspects the frame that triggered it: the declaring type
    /// of that frame's method, or for a frame without one the assembly of the next frame, decides
    /// which constant is XORed into the seed and which flag is set.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    static StringLookup()
    {
        int seed;
        int keyA = 828113921;
        int skip;
        int keyB = 1154322624 ^ keyA;
        // Capacity 62 is doubled to 124 and rounded up from 16 to a power of two, giving 128
        // slots.
        s_cache = new StringCache(62);
        skip = 2;
        // skip is reset to 0 after the trace is taken, so GetFrame(0) is the first frame after the
        // two skipped ones; if that is null, a full trace is taken and frame 1 is used instead.
        StackTrace trace = new StackTrace(skip, false);
        skip -= 2;
        StackFrame frame = trace.GetFrame(skip);
        int frameIndex = skip;
        if (frame == null)
        {
            trace = new StackTrace();
            frameIndex = 1;
            frame = trace.GetFrame(frameIndex);
        }
        seed = ~-~-(-~~-~(747669558 + keyA ^ keyB)) ^ ~-~-(-~~-~((1401631451 ^ keyA) - keyB));
        MethodBase method = frame != null ? frame.GetMethod() : null;
        if (frame != null)
        {
            seed ^= -~-~~-(-~~(-1458540735 - keyA + keyB));
        }
        Type callerType = method != null ? method.DeclaringType : null;
        // A method declared on RuntimeMethodHandle sets ReflectionCaller; a frame without a
        // declaring type is passed to IsTrustedCaller; any other type sets DirectCaller.
        if (callerType == typeof(RuntimeMethodHandle))
        {
            seed ^= (keyA ^ 1154323431 ^ keyB) + skip;
            s_flags = LookupFlags.ReflectionCaller | s_flags;
        }
        else if (callerType == null)
        {
            if (IsTrustedCaller(trace, frameIndex))
            {
                seed ^= -~-~-~~-~(-1494402337 - keyA - keyB) - skip;
                s_flags |= LookupFlags.DirectCaller;
            }
            else
            {
                s_flags = LookupFlags.UnknownCaller | s_flags;
                seed ^= ~-~-(-~~-~((keyA ^ -1154359673) + keyB));
            }
        }
        else
        {
            s_flags = LookupFlags.DirectCaller | s_flags;
            seed ^= ~-(-~~-~-~-~(-1494402342 - keyA - keyB)) - skip;
        }
        // s_initialSeed is still zero here because static fields start at default, so this adds
        // the seed to zero.
        s_initialSeed = seed + s_initialSeed;
    }

    /// <summary>
    /// Locks the cache so one thread at a time searches or fills it; a hit returns directly and a
    /// miss decodes through LoadString with caching enabled.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static string GetString(int id)
    {
        StringCache cache = s_cache;
        lock (cache)
        {
            string cached = s_cache.Find(id);
            if (cached != null)
            {
                return cached;
            }
            return LoadString(id, true);
        }
    }

    /// <summary>
    /// Loops only to follow alias entries: when an entry names another id that is not cached yet,
    /// the loop reads that id; every other path returns.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static string LoadString(int id, bool cacheResult)
    {
        int keyA = 1703278392;
        int keyB = -1691573677 - keyA;
        while (true)
        {
            int seed;
            // First load only: opens the resource, folds the caller checks into s_state, reads the
            // header and derives s_seed.
            if (s_reader == null)
            {
                Assembly executing = Assembly.GetExecutingAssembly();
                s_state |= keyA + 1693184047 + keyB;
                // The resource name is built from ten characters, taken as the high and low 16
                // bits of five computed ints.
                StringBuilder nameBuilder = new StringBuilder();
                int part = keyA ^ 1881373738 ^ keyB;
                nameBuilder.Append((char)(part >> 16)).Append((char)part);
                part = keyA + -2065924682 + keyB;
                nameBuilder.Append((char)part).Append((char)(part >> 16));
                part = (808074266 ^ keyA) - keyB;
                nameBuilder.Append((char)(part >> 16)).Append((char)part);
                part = -1340107808 + keyA ^ keyB;
                nameBuilder.Append((char)part).Append((char)(part >> 16));
                part = 1340501032 - keyA + keyB;
                nameBuilder.Append((char)part).Append((char)(part >> 16));
                Stream resource = executing.GetManifestResourceStream(nameBuilder.ToString());

                // Repeats the static constructor's stack inspection, but here the outcome only
                // adjusts s_state.
                int skip = 2;
                StackTrace trace = new StackTrace(skip, false);
                s_state ^= keyA ^ 1344488805 ^ keyB | skip;
                skip -= 2;
                StackFrame frame = trace.GetFrame(skip);
                int frameIndex = skip;
                if (frame == null)
                {
                    trace = new StackTrace();
                    frameIndex = 1;
                    frame = trace.GetFrame(frameIndex);
                }
                MethodBase method = frame != null ? frame.GetMethod() : null;
                s_state ^= skip + (keyA + 1691573805 + keyB);
                Type callerType = method != null ? method.DeclaringType : null;
                if (frame == null)
                {
                    s_state ^= -1691354362 - keyA - keyB;
                }
                bool suspicious = callerType == typeof(RuntimeMethodHandle);
                s_state ^= 1344494723 ^ keyA ^ keyB;
                if (!suspicious)
                {
                    suspicious = callerType == null;
                    if (suspicious)
                    {
                        if (IsTrustedCaller(trace, frameIndex))
                        {
                            suspicious = false;
                        }
                        else
                        {
                            s_state ^= 803382448 - keyA + keyB;
                        }
                    }
                }
                // trace is non-null on both paths, so this toggles the 32 bit of s_state exactly
                // when the caller was classed as suspicious.
                if (suspicious == (trace != null))
                {
                    s_state = 32 ^ s_state;
                }
                s_state ^= (1344484281 ^ keyA) - keyB | 1 + skip;

                s_reader = new BinaryStreamReader(resource);
                // The first header short, XORed with a constant, is the shared key length; zero
                // means there is no shared key, and the next short then gives s_keyLength.
                short keyLength = (short)(s_reader.ReadInt16() ^ (short)(-~-~~-(-~~(keyA + -803158832 ^ keyB))));
                if (keyLength == 0)
                {
                    s_keyLength = (short)(s_reader.ReadInt16() ^ (short)~-(-~-~~-~-~(803165748 - keyA + keyB)));
                }
                else
                {
                    s_sharedKey = s_reader.ReadBytes(keyLength);
                }
                s_publicKeyToken = GetPublicKeyToken(GetAssemblyName(executing));

                // Zeroing s_initialSeed makes the constructor's contribution count only once.
                seed = s_initialSeed;
                s_initialSeed = 0;
                long guardKey = ProtectionGuard.ComputeKey();
                // Only the low 32 bits of ComputeKey's result reach the seed.
                seed ^= (int)(uint)guardKey;
                seed ^= 200565249 + keyA - keyB;

                int mix = seed;
                int accumulator = 0;
                // Folds the cursor's values into mix: each step XORs mix with (accumulator -
                // value) shifted left 2, then adds mix shifted right 3 to accumulator; Release
                // runs in finally even if MoveNext throws.
                IItemSlot<int> cursor = ((ItemBase<int>)new WorkQueue.WorkItem(803163165 - keyA ^ keyB) { index = mix }).CreateCursor();
                try
                {
                    while (cursor.MoveNext())
                    {
                        int value = cursor.GetCurrent();
                        mix ^= accumulator - value << 2;
                        accumulator += mix >> 3;
                    }
                }
                finally
                {
                    if (cursor != null)
                    {
                        cursor.Release();
                    }
                }

                // mix is scaled, reduced modulo a computed constant and added to the seed after
                // two constant XORs.
                int scaled = (188353365 ^ keyA) + keyB + mix ^ (keyA + -1369780422 ^ keyB);
                int offset = ((keyA ^ -1344495958) + keyB) * scaled % (-830738498 + keyA ^ keyB);
                seed ^= (-1344157393 ^ keyA) + keyB + -~~-(-~-~~-~(803163405 - keyA ^ keyB));
                seed ^= ~-(-~~-~-~((keyA ^ -1507281271) + keyB));
                seed += offset;
                s_state = s_state & -534727851 + keyA - keyB ^ (-1691572009 - keyA ^ keyB);
                s_seed = seed;
                // If none of the masked flag bits were set by the constructor, s_state is
                // overwritten with a fixed value, which steers the branches below.
                if (((int)s_flags & ~-(-~-~~-~-~(1691573659 + keyA + keyB))) == 0)
                {
                    s_state = keyA ^ 1344534425 ^ keyB;
                }
            }
            else
            {
                seed = s_seed;
            }

            // One particular s_state value makes every load return the same three-character string
            // instead of reading the resource.
            if (s_state == 803207127 - keyA + keyB)
            {
                char[] marker = new char[3];
                marker[0] = (char)(keyA + -803163077 - keyB);
                marker[1] = '0';
                marker[2] = (char)(1344494715 ^ keyA ^ keyB);
                return new string(marker);
            }

            // Each id maps to a fixed offset for a given seed, so the stream is positioned there
            // directly.
            int position = id ^ 728204843 - keyA + keyB ^ seed;
            position ^= (736026301 ^ keyA) - keyB;
            s_reader.GetStream().Position = position;

            byte[] key;
            if (s_sharedKey != null)
            {
                key = s_sharedKey;
            }
            else
            {
                short length;
                // -1 means the entry carries its own length, XORed with the position, ahead of its
                // key bytes.
                if (s_keyLength == -1)
                {
                    length = (short)(s_reader.ReadInt16() ^ (-1691565112 - keyA ^ keyB) ^ position);
                }
                else
                {
                    length = s_keyLength;
                }
                if (length == 0)
                {
                    key = null;
                }
                else
                {
                    key = s_reader.ReadBytes(length);
                    // Byte i is XORed with bits (i mod 4)*8 upward of s_seed, so key[5] uses bits
                    // 8 to 15.
                    for (int i = 0; i != key.Length; i++)
                    {
                        key[i] ^= (byte)(s_seed >> ((i & 3) << 3));
                    }
                }
            }

            // After unmasking with position and seed, the header is either the alias marker or
            // flag bits plus a byte count.
            int header = s_reader.ReadInt32() ^ position ^ -~~-~-~-~(keyA + 844775881 + keyB) ^ seed;
            if (header == -1691573679 - keyA - keyB)
            {
                // The alias bytes fill the id low to high in the order 2, 0, 3, 1, then are XORed
                // with a negated derived value; a cached target is returned, otherwise the loop
                // reads that id.
                byte[] alias = s_reader.ReadBytes(4);
                id = (keyA ^ -1722316802) + keyB ^ seed;
                id = (alias[2] | alias[3] << 16 | alias[0] << 8 | alias[1] << 24) ^ -id;
                string cached = s_cache.Find(id);
                if (cached != null)
                {
                    return cached;
                }
                continue;
            }

            // asciiText means one byte per character, compressed means a 4-byte length and a
            // packed body follow, transient means the result is not cached; the remaining masked
            // bits give the stored byte count.
            bool asciiText = (header & (-1340034077 + keyA ^ keyB)) != 0;
            bool compressed = (header & -617831853 - keyA - keyB) != 0;
            bool transient = (header & (-802989021 ^ keyA ^ keyB)) != 0;
            int dataLength = header & (-534727710 + keyA - keyB);

            byte[] data = s_reader.ReadBytes(dataLength);
            // Uses key bytes 0 to 2. previous starts as (length + 11) XOR (salt + 7), so 5 bytes
            // with salt 1 give 16 XOR 8 = 24; the state advances every second byte, its upper 16
            // bits giving two stream bytes, low then high, and each output is salt XOR input XOR
            // (previous + 3) XOR stream byte.
            byte salt = key[1];
            int readLength = data.Length;
            byte previous = (byte)(readLength + 11 ^ salt + 7);
            uint state = (key[0] | (uint)key[2] << 8) + ((uint)previous << 3);
            ushort stream = 0;
            for (int i = 0; i < readLength; i++)
            {
                if ((i & 1) == 0)
                {
                    state = state * (uint)(803377178 - keyA + keyB) + (uint)(keyA ^ 1342554848 ^ keyB);
                    stream = (ushort)(state >> 16);
                }
                byte streamByte = (byte)stream;
                stream >>= 8;
                byte current = data[i];
                data[i] = (byte)(salt ^ current ^ previous + 3 ^ streamByte);
                previous = current;
            }

            // A != !B is true when A equals B, so the mask applies when having a token matches
            // s_state holding a fixed value; each token byte is rotated left 3, so 0x81 becomes
            // 0x0C.
            if (s_publicKeyToken != null != !(s_state == 804770979 - keyA + keyB))
            {
                for (int i = 0; i < dataLength; i++)
                {
                    byte tokenByte = s_publicKeyToken[i & 7];
                    tokenByte = (byte)(tokenByte << 3 | tokenByte >> 5);
                    data[i] = (byte)(data[i] ^ tokenByte);
                }
            }

            // check starts at s_state - 12 and gates both the ASCII path and the numeric
            // replacement below.
            int check = s_state - 12;
            byte[] plain;
            int plainLength;
            if (!compressed)
            {
                plain = data;
                plainLength = dataLength;
            }
            else
            {
                // The decoded length fills the int low to high from data bytes 2, 3, 0, 1; the
                // body after those 4 bytes goes to Decompress.
                plainLength = data[2] | data[0] << 16 | data[3] << 8 | data[1] << 24;
                plain = new byte[plainLength];
                Decompress(data, 4, plain);
            }

            string result;
            // ASCII entries widen each byte to a char; all others are read as UTF-16 little-endian
            // through Encoding.Unicode.
            if (asciiText && check == (1346028717 ^ keyA) - keyB)
            {
                char[] chars = new char[plainLength];
                for (int i = 0; i < plainLength; i++)
                {
                    chars[i] = (char)plain[i];
                }
                result = new string(chars);
            }
            else
            {
                result = Encoding.Unicode.GetString(plain, 0, plain.Length);
            }

            // Shift binds looser than addition, so the sum including (check & 3) is shifted left 5
            // before being added; if check misses a fixed value, the text is replaced by a number
            // formatted with a one-character format string.
            check += keyA + 1691573804 + keyB + (check & 3) << 5;
            if (check != -1689961747 - keyA - keyB)
            {
                int fallback = id + dataLength ^ (-803018197 + keyA ^ keyB) ^ check & (1344489232 ^ keyA) - keyB;
                StringBuilder format = new StringBuilder();
                int formatChar = -1691573637 - keyA ^ keyB;
                format.Append((char)(byte)formatChar);
                result = fallback.ToString(format.ToString());
            }

            // Non-transient strings are interned and cached when cacheResult is set; at 62 entries
            // the reader is closed and the key data dropped, so a later miss runs the first-load
            // path again.
            if (!transient & cacheResult)
            {
                result = string.Intern(result);
                s_cache.Add(id, result);
                if (s_cache.GetCount() == 62)
                {
                    s_reader.Close();
                    s_reader = null;
                    s_sharedKey = null;
                    s_publicKeyToken = null;
                }
            }
            return result;
        }
    }

    /// <summary>
    /// Falls back to parsing FullName when GetName throws.
    /// </summary>
    private static AssemblyName GetAssemblyName(Assembly assembly)
    {
        try
        {
            return assembly.GetName();
        }
        catch
        {
            return new AssemblyName(assembly.FullName);
        }
    }

    /// <summary>
    /// Turns an empty token into null, so callers need one test for an assembly without a token.
    /// </summary>
    private static byte[] GetPublicKeyToken(AssemblyName name)
    {
        byte[] token = name.GetPublicKeyToken();
        if (token != null && token.Length == 0)
        {
            token = null;
        }
        return token;
    }

    /// <summary>
    /// Looks at the frame above frameIndex and returns true only when its method's assembly has an
    /// 8-byte public key token whose first byte is 183 and last byte is 137; the middle bytes are
    /// not compared.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static bool IsTrustedCaller(StackTrace trace, int frameIndex)
    {
        StackFrame frame = trace.GetFrame(frameIndex + 1);
        Assembly assembly = frame != null ? frame.GetMethod()?.DeclaringType?.Assembly : null;
        if (assembly != null)
        {
            AssemblyName name = GetAssemblyName(assembly);
            byte[] token = GetPublicKeyToken(name);
            if (token != null && token.Length == 8 && token[0] == 183 && token[7] == 137)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// A flag byte governs the next eight items, a set bit meaning a two-byte back-reference and a
    /// clear bit a literal byte; mask starts at 128 so the first shift gives 256 and loads the
    /// first flag byte.
    /// </summary>
    private static void Decompress(byte[] source, int offset, byte[] target)
    {
        int written = 0;
        int mask = 128;
        int flags = 0;
        int total = target.Length;
        while (written < total)
        {
            if ((mask = mask << 1) == 256)
            {
                mask = 1;
                flags = source[offset++];
            }
            if ((flags & mask) != 0)
            {
                // The count is the first byte's top six bits plus 3, so 3 to 66, and the distance
                // is the low 10 bits: bytes 0x0C 0x05 copy 6 bytes from 5 back.
                int count = (source[offset] >> 2) + 3;
                int distance = (source[offset] << 8 | source[offset + 1]) & 1023;
                offset += 2;
                int from = written - distance;
                // A distance reaching before the start stops decoding and leaves the rest of
                // target zero.
                if (from < 0)
                {
                    return;
                }
                // Copying one byte at a time lets count exceed distance, repeating the last
                // distance bytes; the copy also stops at the end of target.
                while ((count = count - 1) >= 0 && written < total)
                {
                    target[written++] = target[from++];
                }
            }
            else
            {
                target[written++] = source[offset++];
            }
        }
    }

    /// <summary>
    /// Open addressing with linear probing: the start slot is key &amp; (size - 1), so the size
    /// must stay a power of two, and a slot is empty when its Value is null.
    /// </summary>
    internal sealed class StringCache
    {
        private StringCache.CacheEntry[] m_entries;
        private int m_count;

        public StringCache()
        {
            m_entries = new StringCache.CacheEntry[16];
        }

        /// <summary>
        /// Overflow of the doubling, or of the rounding, falls back to 16 slots.
        /// </summary>
        public StringCache(int capacity)
        {
            int size = 16;
            capacity <<= 1;
            while (size < capacity && size > 0)
            {
                size <<= 1;
            }
            if (size < 0)
            {
                size = 16;
            }
            m_entries = new StringCache.CacheEntry[size];
        }

        public int GetCount()
        {
            return m_count;
        }

        /// <summary>
        /// Reinserts every entry from key &amp; (newSize - 1) and recounts m_count; if doubling
        /// overflows, the table is left unchanged.
        /// </summary>
        private void Grow()
        {
            StringCache.CacheEntry[] oldEntries = m_entries;
            int oldSize = oldEntries.Length;
            int newSize = oldSize * 2;
            if (newSize <= 0)
            {
                return;
            }
            StringCache.CacheEntry[] newEntries = new StringCache.CacheEntry[newSize];
            int count = 0;
            for (int i = 0; i < oldSize; i++)
            {
                string value = oldEntries[i].Value;
                if (value != null)
                {
                    int key = oldEntries[i].Key;
                    int slot = key & newSize - 1;
                    while (true)
                    {
                        if (newEntries[slot].Value == null)
                        {
                            newEntries[slot].Value = value;
                            newEntries[slot].Key = key;
                            count++;
                            break;
                        }
                        slot++;
                        if (slot >= newSize)
                        {
                            slot = 0;
                        }
                    }
                }
            }
            m_entries = newEntries;
            m_count = count;
        }

        /// <summary>
        /// Stops at a matching key or an empty slot; an unused slot has Key 0 and a null Value, so
        /// looking up 0 there still yields null, the same as a miss. Add's half-full limit keeps an
        /// empty slot available, which ends the probe.
        /// </summary>
        public string Find(int key)
        {
            StringCache.CacheEntry[] entries = m_entries;
            int size = entries.Length;
            int slot = key & size - 1;
            string result = null;
            while (true)
            {
                if (entries[slot].Key == key)
                {
                    result = entries[slot].Value;
                    break;
                }
                if (entries[slot].Value == null)
                {
                    break;
                }
                slot++;
                if (slot >= size)
                {
                    slot = 0;
                }
            }
            return result;
        }

        /// <summary>
        /// Replaces the value of an existing key, or fills the first empty slot and grows once more
        /// than half the slots are used: with 128 slots the 65th new key triggers Grow.
        /// </summary>
        public void Add(int key, string value)
        {
            StringCache.CacheEntry[] entries = m_entries;
            int size = entries.Length;
            int limit = size >> 1;
            int slot = key & size - 1;
            while (true)
            {
                int existingKey = entries[slot].Key;
                bool empty = entries[slot].Value == null;
                if (existingKey == key | empty)
                {
                    entries[slot].Value = value;
                    if (empty)
                    {
                        entries[slot].Key = key;
                        m_count++;
                        if (m_count > limit)
                        {
                            Grow();
                        }
                    }
                    return;
                }
                slot++;
                if (slot >= size)
                {
                    slot = 0;
                }
            }
        }

        internal struct CacheEntry
        {
            public int Key;
            public string Value;
        }
    }

    /// <summary>
    /// Reads little-endian values through a 4-byte scratch buffer.
    /// </summary>
    private sealed class BinaryStreamReader
    {
        private Stream m_stream;
        private byte[] m_buffer;

        public BinaryStreamReader(Stream stream)
        {
            m_stream = stream;
            m_buffer = new byte[4];
        }

        public Stream GetStream()
        {
            return m_stream;
        }

        /// <summary>
        /// Low byte first: bytes 0x34 0x12 read as 0x1234.
        /// </summary>
        public short ReadInt16()
        {
            FillBuffer(2);
            return (short)(m_buffer[0] | m_buffer[1] << 8);
        }

        public int ReadInt32()
        {
            FillBuffer(4);
            return m_buffer[0] | m_buffer[1] << 8 | m_buffer[2] << 16 | m_buffer[3] << 24;
        }

        private void ThrowEndOfStream()
        {
            throw new EndOfStreamException();
        }

        /// <summary>
        /// Loops over short reads until count bytes, 1 to 4, are in m_buffer; reaching the end of
        /// the stream throws EndOfStreamException.
        /// </summary>
        private void FillBuffer(int count)
        {
            int offset = 0;
            int read = 0;
            if (count == 1)
            {
                read = m_stream.ReadByte();
                if (read == -1)
                {
                    ThrowEndOfStream();
                }
                m_buffer[0] = (byte)read;
                return;
            }
            do
            {
                read = m_stream.Read(m_buffer, offset, count - offset);
                if (read == 0)
                {
                    ThrowEndOfStream();
                }
                offset += read;
            } while (offset < count);
        }

        /// <summary>
        /// The fields are cleared before closing, so a second Close does nothing.
        /// </summary>
        public void Close()
        {
            Stream stream = m_stream;
            m_stream = null;
            if (stream != null)
            {
                stream.Close();
            }
            m_buffer = null;
        }

        /// <summary>
        /// Unlike FillBuffer, hitting the end of the stream is not an error: the result is trimmed
        /// to the bytes actually read, so callers may receive fewer than count.
        /// </summary>
        public byte[] ReadBytes(int count)
        {
            if (count < 0)
            {
                throw new ArgumentOutOfRangeException();
            }
            byte[] buffer = new byte[count];
            int offset = 0;
            do
            {
                int read = m_stream.Read(buffer, offset, count);
                if (read == 0)
                {
                    break;
                }
                offset += read;
                count -= read;
            } while (count > 0);
            if (offset != buffer.Length)
            {
                byte[] trimmed = new byte[offset];
                Buffer.BlockCopy(buffer, 0, trimmed, 0, offset);
                buffer = trimmed;
            }
            return buffer;
        }
    }
}

/// <summary>
/// Declares a method that returns an IPayload.
/// </summary>
internal interface IWorkItem
{
    IPayload CreateCursor();
}

internal interface ICopyable
{
    void Release();
}

/// <summary>
/// Its members follow the IEnumerator shape: MoveNext, an object-typed GetCurrent and Reset.
/// </summary>
internal interface IPayload
{
    bool MoveNext();
    object GetCurrent();
    void Reset();
}
