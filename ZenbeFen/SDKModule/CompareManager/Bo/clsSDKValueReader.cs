/*
 * Reads the current value and unit of each Variable item in the dataset, one at a time. Start
 * moves the index from idle (-1) to 0 and calls ReadNextVariable, which registers an observer for
 * the next variable item and skips other item types. The observer callback waits for both
 * attributes, removes the observer, stores the value in the item's CompareDataSet slot and moves
 * on to the next item. The run ends with OnDataReaderFinished: true after the last item, false on
 * abort or failure. Locks guard the index and the observer id, because Start, Abort and the
 * callbacks all use them.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using SDKTYPELIBLib;

using ZenbeFen.SDKModule.CompareManager.Bo.General;
using ZenbeFen.SDKModule.CompareManager.Bo.Data;
using ZenbeFen.SDKModule.CompareManager.Bo.Sdk;
using VelmeVel;
using CWGuiControls.GenericControl;

namespace ZenbeFen.SDKModule.CompareManager.Bo {
    [ComVisible(false)]
    public class clsSDKValueReader : clsReaderBase, IXPObserverCallback {
        #region constructor, properties & private members
        
        public clsSDKValueReader(clsDataset dataset, clsConfiguration configuration, int comparedataset, IXPComponentManager componentmanager, enumSDKAccessType accesstype)
            :base(dataset, configuration, comparedataset) {
            m_ComponentManager = componentmanager;
            m_ParameterAccessType = accesstype;
        }

        internal override event DelegateOnDataReaderFinished OnDataReaderFinished;
        internal override event DelegateOnProgressIncrement OnProgressIncrement;

        private IXPComponentManager m_ComponentManager = null;

        private object m_CurrentIndexLock = new object();
        /// <summary>
        /// -1 while idle; otherwise the index of the next item to take, so the item being read is
        /// m_CurrentIndex - 1.
        /// </summary>
        private int m_CurrentIndex = -1;
        private object m_SDKVariableIdLock = new object();
        private int m_SDKVariableId = 0;
        /// <summary>
        /// Bit 0x1 marks that the value has arrived, bit 0x2 the unit.
        /// </summary>
        private byte m_ParameterSet = 0;
        private object m_ParameterValue = null;
        private string m_ParameterUnit = "";

        private enumSDKAccessType m_ParameterAccessType = enumSDKAccessType.enum_ReadSDKVariable;
        #endregion

        #region Proxies
        #endregion

        #region Methods
        /// <summary>
        /// Runs only when idle. Calling Start again while a run is in progress leaves that run
        /// untouched but raises OnDataReaderFinished with false.
        /// </summary>
        public override void Start() {
            bool bSuccess = false;
            lock (m_CurrentIndexLock) {
                if (m_CurrentIndex == -1) {
                    m_CurrentIndex = 0;
                    bSuccess = true;
                }
            }
            if (bSuccess) {
                bSuccess = ReadNextVariable();
            }
            if (!bSuccess) {
                if (OnDataReaderFinished != null) {
                    OnDataReaderFinished(this, false);
                }
            }
        }

        /// <summary>
        /// The observer id is taken and cleared under its lock, so only one caller removes that
        /// component. The finished event with false is raised only if a run was in progress, so
        /// aborting an idle reader raises nothing.
        /// </summary>
        public override void Abort() {
            bool bFinished = false;
            int iID = 0;
            lock(m_SDKVariableIdLock) {
                iID = m_SDKVariableId;
                m_SDKVariableId = 0;
            }
            if (iID != 0) {
                m_ComponentManager.RemoveComponent(iID.ToString());
            }
            lock (m_CurrentIndexLock) {
                if (m_CurrentIndex >= 0) {
                    bFinished = true;
                    m_CurrentIndex = -1;
                }
            }
            if (bFinished) {
                if (OnDataReaderFinished != null) {
                    OnDataReaderFinished(this, false);
                }
            }
        }

        /// <summary>
        /// Takes the current index and advances it. The call that takes index Count resets the
        /// reader to idle and reports success. Non-variable items are skipped by recursion. Example
        /// with [Menu, Variable, Variable]: Start takes 0, skips it and takes 1. The callback
        /// stores item 1 and takes 2, then stores item 2 and takes 3, which finishes with true.
        /// </summary>
        private bool ReadNextVariable() {
            bool bSuccess = false;
            int iCurrentIndex = -1;
            lock (m_CurrentIndexLock) {
                bSuccess = m_CurrentIndex >= 0;
                if (bSuccess) {
                    iCurrentIndex = m_CurrentIndex;
                    if (m_CurrentIndex >= Dataset.VariableItemArray.Count) {
                        m_CurrentIndex = -1;
                    } else {
                        m_CurrentIndex++;
                    }
                }
            }
            if (iCurrentIndex >= 0) {
                if (iCurrentIndex >= Dataset.VariableItemArray.Count) {
                    if (OnDataReaderFinished != null) {
                        OnDataReaderFinished(this, true);
                    }
                    bSuccess = true;
                } else {
                    clsVariableItem item = Dataset.VariableItemArray[iCurrentIndex];
                    if (OnProgressIncrement != null) {
                        // Each item, skipped ones included, adds 40 / Count, so a full pass adds
                        // 40 in total; e.g. 8 items add 5 each.
                        OnProgressIncrement(this, 40.0F / Dataset.VariableItemArray.Count);
                    }
                    if (item.MenuItemType == enumMenuItemType.Variable) {
                        lock (m_SDKVariableIdLock) {
                            m_SDKVariableId = SDKComponentObserverDesc.GetNextId();
                            // Cleared so that flags left from the previous item do not complete
                            // this one early.
                            m_ParameterSet = 0;
                            bSuccess = m_ComponentManager.AddComponent(m_SDKVariableId.ToString(), new CWSingleObserver(m_ParameterAccessType, item.Id, this, m_SDKVariableId,
                                enumSDKStdAttributeObserver.enum_StdAttributeDataReadActual,
enumSDKStdAttributeObserver.enum_StdAttributeUnitString
                                ));
                        }
                        // The observer could not be registered, so the reader goes idle and the
                        // method returns false.
                        if (!bSuccess) {
                            // The observer could not be registered: the reader is idle again.
                            lock (m_CurrentIndexLock) {
                                m_CurrentIndex = -1;
                            }
                        }
                    } else {
                        bSuccess = ReadNextVariable();
                    }
                }
            }
            return bSuccess;
        }
        #endregion

        #region IXPObserverCallBack Members

        void IXPObserverCallback.OnUpdate(int iVariable, enumSDKStdAttributeObserver enObserver, object newValue) {
            // ReadNextVariable has already advanced the index, so the item being read is one back.
            // When idle, -1 gives -2 and the update is ignored.
            int iCurrentIndex = m_CurrentIndex - 1;
            if (iCurrentIndex >= 0) {
                switch (enObserver) {
                    case enumSDKStdAttributeObserver.enum_StdAttributeDataReadActual:
                        m_ParameterSet |= 0x1;
                        m_ParameterValue = newValue;
                        break;
                    case enumSDKStdAttributeObserver.enum_StdAttributeUnitString:
                        m_ParameterSet |= 0x2;
                        m_ParameterUnit = newValue.ToString();
                        break;
                }
                // Both the value and the unit must have arrived before the item is stored.
                if (m_ParameterSet >= 0x3) {
                    int iID = 0;
                    lock (m_SDKVariableIdLock) {
                        iID = m_SDKVariableId;
                        m_SDKVariableId = 0;
                    }
                    clsVariableItem item = Dataset.VariableItemArray[iCurrentIndex];
                    if (iID != 0) {
                        m_ComponentManager.RemoveComponent(iID.ToString());
                    }
                    // Stores the value and unit in this reader's slot of the item, for
                    // clsVariableItem.DisplayValue to format.
                    item.SetValue(CompareDataSet, m_ParameterValue, m_ParameterUnit);
                    // False means the reader was aborted, or the next observer could not be
                    // registered; either way the run ends with failure.
                    if (!this.ReadNextVariable()) {
                        if (OnDataReaderFinished != null) {
                            OnDataReaderFinished(this, false);
                        }
                    }
                }
            }
        }
        #endregion

    }
}
