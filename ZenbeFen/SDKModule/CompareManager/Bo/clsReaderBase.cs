/*
 * Abstract base for readers that fill one of the two compared slots of a dataset's variable items.
 * It holds the dataset, configuration and slot index. Subclasses start and abort the reading and
 * raise the finished and progress events.
 */
using System.Runtime.InteropServices;

using ZenbeFen.SDKModule.CompareManager.Bo.General;
using ZenbeFen.SDKModule.CompareManager.Bo.Data;

namespace ZenbeFen.SDKModule.CompareManager.Bo {
    [ComVisible(false)]
    public abstract class clsReaderBase : clsBaseClass {
        #region constructor, properties & private members

        /// <summary>
        /// comparedataset is the slot index that readers pass to clsVariableItem.SetValue, so it
        /// has to be 0 or 1.
        /// </summary>
        public clsReaderBase(clsDataset dataset, clsConfiguration configuration, int comparedataset) {
            m_Dataset = dataset;
            m_Configuration = configuration;
            m_CompareDataSet = comparedataset;
        }

        internal abstract event DelegateOnDataReaderFinished OnDataReaderFinished;
        internal abstract event DelegateOnProgressIncrement OnProgressIncrement;

        public int CompareDataSet {
            get {
                return m_CompareDataSet;
            }
        }

        public clsDataset Dataset {
            get {
                return m_Dataset;
            }
        }

        public clsConfiguration Configuration {
            get {
                return m_Configuration;
            }
        }

        private clsDataset m_Dataset = null;
        private clsConfiguration m_Configuration = null;
        private int m_CompareDataSet = 0;

        #endregion

        #region Proxies
        #endregion

        #region Methods
        /// <summary>
        /// Drops the references and returns true without calling the base Dispose.
        /// </summary>
        protected override bool Dispose(bool disposing) {
            m_Dataset = null;
            m_Configuration = null;
            return true;
        }

        public abstract void Start();
        public abstract void Abort();
        #endregion
    }
}
