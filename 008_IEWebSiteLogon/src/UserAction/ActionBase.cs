using System;
using System.Collections.Generic;
using System.Threading;
using BioLayerAdapter;
using IEWebSiteLogon.UI;
using IEWebSiteLogon.Properties;
using mshtml;
using SHDocVw;

namespace IEWebSiteLogon.UserAction
{
    /// <summary>
    /// Abstract class for all action.
    /// </summary>
    public abstract class ActionBase
    {
        /// <summary>
        /// This list is shared by every action in the process. An action stays in it from
        /// construction until RemoveAction.
        /// </summary>
        private static List<ActionBase> allInstance;
        public IEAdapter IEAdapter { get; protected set; }

        /// <summary>
        /// This is a private member for recording the instances of ActionBase as sub class then using singleton pattern. 
        /// You can access the instances by the property of AllInstance.
        /// </summary>
        public static List<ActionBase> AllInstance
        {
            get {
                // The list is created on first access through AllInstance, not when the type is
                // loaded.
                if (allInstance == null) {
                    allInstance = new List<ActionBase>();
                }
                return allInstance;
            }
        }

        /// <summary>
        /// After calling this method, the current instance of ActionBase will no longer be able to receive events triggered by BioLayer.dll.
        /// Calling the method will not change the page.
        /// </summary>
        /// <param name="action">Instance of ActionBase</param>
        public static void RemoveAction(ActionBase action)
        {
            try
            {
                // Exceptions are swallowed, including the case where the list was never created.
                // Removing an action that is not in the list just does nothing.
                allInstance.Remove(action);
            }
            catch (Exception)
            {
            }
        }
        protected object UILock = new object();
        protected ActionBase(InternetExplorer ie)
        {
            // Each action registers itself here so that BioLayer callbacks can find it by
            // ThreadId.
            AllInstance.Add(this);
            this.IEAdapter = new IEAdapter(ie);

        }

        
        /// <summary>
        /// This must equal the managed ID of the thread on which BioLayer callbacks arrive for this
        /// action, or CurrentAction never selects it.
        /// </summary>
        public virtual int ThreadId { get; set; }
        /// <summary>
        /// Get or set the int pointer value. It is instance of biolayer.
        /// </summary>
        /// <value>The int pointer.</value>
        public virtual IntPtr PtrId { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance user ask login by input password
        /// </summary>
        /// <value>
        ///     <c>true</c> if this instance is password; otherwise, <c>false</c>.
        /// </value>
        protected virtual bool IsPassword { get; private set; }
        /// <summary>
        /// Gets or sets a value indicating whether this instance use ask login by fingerprint.
        /// </summary>
        /// <value>
        ///     <c>true</c> if this instance is biometric; otherwise, <c>false</c>.
        /// </value>
        public virtual bool IsBiometric { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is ready to show UI.
        /// It is for checking resources loaded already. Otherwise adjust showing UI.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is ready to show UI; otherwise, <c>false</c>.
        /// </value>
        public virtual bool IsReadyToShowUI { get { return true; } set { } }
        /// <summary>
        /// BIO_INIT_DONE calls this after IsReadyToShowUI is set, and the base version does
        /// nothing.
        /// </summary>
        public virtual void ShowUI()
        {

        }

        #region BioAction
        /// <summary>
        /// API for starting user action to use the ActionBase.
        /// </summary>
        public virtual void Start()
        {
        }

        /// <summary>
        /// API for stopping user action and recovering the environment created by Start().
        /// </summary>
        public virtual void Stop()
        {
        }
        #endregion

        /// <summary>
        /// Callback method is for BIOAPI that to notify the state of the system by firing feedback.
        /// </summary>
        /// <param name="type">Ther type of BioLayerAdapter.UIFeedbackType</param>
        protected virtual void CB_Set_FeedBack(UIFeedbackType type)
        {
        }


        #region Private Value
        private static ActionBase CurrentAction
        {
            get
            {
                int threadId = Thread.CurrentThread.ManagedThreadId;
                foreach (ActionBase action in AllInstance)
                {
                    // The first registered action with a matching thread wins, so two actions on
                    // one thread cannot both receive callbacks.
                    if (threadId == action.ThreadId)
                    {
                        return action;
                    }
                }
                return null;
            }
        }
        
        internal static void BioLayer_EventCallback(object sender, IntPtr ptrID, UIEventType EventType, CallbackEventArgs e)
        {
            // Callbacks that arrive on a thread with no registered action are logged and dropped.
            ActionBase curAction = CurrentAction;
            if (curAction == null)
            {
                IEWLOForm.Trace("BioLayer_EventCallback->CurrentAction not found.");
                return;
            }
            switch (EventType)
            {
                case UIEventType.UIEVENTTYPE_BIO_INIT_STARTED:
                    {
                        // The BioLayer pointer is recorded as soon as init starts, before any
                        // status events.
                        curAction.PtrId = ptrID;
                        break;
                    }
                case UIEventType.UIEVENTTYPE_BIOLAYER_STATUS:
                    {
                        if (e.OptionType == UIOptionType.UIOPTION_IS_PASSWORD)
                        {
                            if (e.DataType == ContextType.CONTEXTTYPE_BOOL)
                            {
                                curAction.IsPassword = e.Data_bool;
                            }
                        }
                        else if (e.OptionType == UIOptionType.UIOPTION_BIOMETRIC)
                        {
                            if (e.DataType == ContextType.CONTEXTTYPE_BOOL)
                            {
                                curAction.IsBiometric = e.Data_bool;
                            }
                        }
                        else if (e.OptionType == UIOptionType.UIOPTION_LOG_USERNAME)
                        {
                            if (e.DataType == ContextType.CONTEXTTYPE_STRING)
                            {
                                // Stored user names are kept only for LoginAction, and other
                                // actions ignore them.
                                LoginAction action5 = curAction as LoginAction;
                                if (action5 != null)
                                {
                                    LoginAccountInfo info = new LoginAccountInfo();
                                    // The password flag defaults to false until a matching
                                    // LOG_IS_PASSWORD event arrives.
                                    info.userName  = e.Data_string;
                                    info.isUsePassword = false;
                                    action5.Accounts.Add(info);
                                }
                            }
                        }
                        else if (e.OptionType == UIOptionType.UIOPTION_LOG_IS_PASSWORD)
                        {
                            if (e.DataType == ContextType.CONTEXTTYPE_BOOL)
                            {
                                LoginAction action = curAction as LoginAction;
                                if (action != null)
                                {
                                    // The flag applies to the most recently added account, so
                                    // LOG_USERNAME must come first. With no accounts the index is
                                    // -1 and the call throws.
                                    action.Accounts[action.Accounts.Count - 1].isUsePassword = e.Data_bool;
                                }
                            }
                        }
                        else if (e.OptionType == UIOptionType.UIOPTION_FEEDBACK)
                        {
                            if (e.DataType == ContextType.CONTEXTTYPE_FEEDBACK)
                            {
                                // The feedback value arrives as a signed 32-bit integer and is
                                // cast straight to the enum.
                                UIFeedbackType value = (UIFeedbackType)e.Data_sint32;
                                curAction.CB_Set_FeedBack(value);

                            }
                        }
                        break;
                    }
                case UIEventType.UIEVENTTYPE_BIO_INIT_DONE:
                    {
                        // The base setter ignores this value, so it matters only for subclasses
                        // that override IsReadyToShowUI.
                        curAction.IsReadyToShowUI = true;
                        curAction.ShowUI();
                        break;
                    }
                case UIEventType.UIEVENTTYPE_BIO_TERM_DONE:
                    {
                        // After termination the action is unregistered, so later callbacks on its
                        // thread no longer reach it.
                        ActionBase.RemoveAction(curAction);
                        break;
                    }
                default:
                    // Event types not handled above are ignored.
                    return;
            }
        }

        #endregion
    }
}
