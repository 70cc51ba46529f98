using System;
using System.Collections.Generic;
using System.Linq;
using Opc.Ua;

namespace Calrito.Opc.Ua.Client
{
    /// <summary>
    /// The common base of sessions, subscriptions and monitored items. Connect and Disconnect set
    /// TargetState and drive CurrentState toward it, for the object alone or, when deep, for its
    /// children too; StateChanged is raised whenever CurrentState changes. An object whose parent
    /// is not connected keeps its target and reaches it when the parent connects.
    /// </summary>
    public abstract class BaseStateManagement
    {
        private readonly object m_lock = new object();
        private State m_currentState = State.Disconnected;
        private State m_targetState = State.Disconnected;

        /// <summary>
        /// The state the object is in now.
        /// </summary>
        public State CurrentState
        {
            get { return m_currentState; }
        }

        /// <summary>
        /// The state the object is driven toward.
        /// </summary>
        public State TargetState
        {
            get { return m_targetState; }
        }

        /// <summary>
        /// Raised after CurrentState changed.
        /// </summary>
        public event EventHandler StateChanged;

        /// <summary>
        /// Connects the object (active: Operational, or Reporting for a monitored item; else
        /// Connected, or Sampling). Deep connects the children the same way; otherwise the
        /// children go back to their own target states. A failure leaves the object as it was
        /// (or Disconnected) and is thrown.
        /// </summary>
        public void Connect(bool deep, bool active)
        {
            m_targetState = active ? ActiveState : InactiveState;
            Drive(!deep);

            foreach (BaseStateManagement child in Children.ToList())
            {
                if (deep)
                {
                    child.Connect(true, active);
                }
                else
                {
                    child.Drive();
                }
            }
        }

        /// <summary>
        /// Disconnects the object. Deep also sets the children's targets to Disconnected;
        /// otherwise the children are only gone from the server and keep their targets.
        /// </summary>
        public void Disconnect(bool deep)
        {
            foreach (BaseStateManagement child in Children.ToList())
            {
                if (deep)
                {
                    child.Disconnect(true);
                }
                else
                {
                    child.Lost();
                }
            }

            m_targetState = State.Disconnected;
            Drive();
        }

        /// <summary>
        /// True while the object exists on the server.
        /// </summary>
        internal bool Exists
        {
            get { return m_currentState != State.Disconnected && m_currentState != State.Connecting && m_currentState != State.Closed; }
        }

        /// <summary>The state Connect reaches when active.</summary>
        protected virtual State ActiveState
        {
            get { return State.Operational; }
        }

        /// <summary>The state Connect reaches when not active.</summary>
        protected virtual State InactiveState
        {
            get { return State.Connected; }
        }

        /// <summary>True when the parent exists on the server, so that this object can be created.</summary>
        protected abstract bool ParentConnected { get; }

        /// <summary>The objects that live inside this one on the server.</summary>
        protected abstract IEnumerable<BaseStateManagement> Children { get; }

        /// <summary>Creates the object on the server (exists false) or changes its mode, active or not.</summary>
        protected abstract void ConnectCore(bool exists, bool active);

        /// <summary>Deletes the object on the server.</summary>
        protected abstract void DisconnectCore();

        /// <summary>Forgets what the object held on the server, once the server dropped it.</summary>
        protected virtual void OnLost()
        {
        }

        /// <summary>
        /// Moves CurrentState to TargetState, when the parent allows it. Once the object is created,
        /// its children reach their own targets too, unless the caller drives them itself.
        /// </summary>
        internal void Drive(bool children = true)
        {
            lock (m_lock)
            {
                State target = m_targetState;
                if (m_currentState == target || m_currentState == State.Closed)
                {
                    return;
                }

                bool exists = Exists;
                if (target == State.Disconnected)
                {
                    try
                    {
                        if (exists)
                        {
                            DisconnectCore();
                        }
                    }
                    catch (Exception exception)
                    {
                        // The object is dropped on this side whatever the server answers.
                        Utils.Trace(exception, "Disconnect of {0} failed.", this);
                    }

                    OnLost();
                    SetState(State.Disconnected);
                    return;
                }

                if (!ParentConnected)
                {
                    return;
                }

                State previous = m_currentState;
                SetState(State.Connecting);
                try
                {
                    ConnectCore(exists, target == ActiveState);
                    SetState(target);
                }
                catch
                {
                    SetState(exists ? previous : State.Disconnected);
                    throw;
                }

                // Created on the server now: the children waiting for it reach their own targets.
                if (!exists && children)
                {
                    foreach (BaseStateManagement child in Children.ToList())
                    {
                        child.Drive();
                    }
                }
            }
        }

        /// <summary>
        /// Marks the object and its children as gone from the server; their targets stay.
        /// </summary>
        internal void Lost()
        {
            foreach (BaseStateManagement child in Children.ToList())
            {
                child.Lost();
            }

            lock (m_lock)
            {
                if (m_currentState != State.Closed)
                {
                    OnLost();
                    SetState(State.Disconnected);
                }
            }
        }

        /// <summary>
        /// Disconnects the objects deep and removes them from the list of their owner.
        /// </summary>
        internal static void Delete<T>(IEnumerable<T> objects, List<T> owner) where T : BaseStateManagement
        {
            foreach (T item in objects.ToList())
            {
                item.Disconnect(true);
                lock (owner)
                {
                    owner.Remove(item);
                }
            }
        }

        /// <summary>
        /// Sets CurrentState and raises StateChanged when it changed.
        /// </summary>
        protected void SetState(State state)
        {
            if (m_currentState == state)
            {
                return;
            }

            m_currentState = state;
            EventHandler handler = StateChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
