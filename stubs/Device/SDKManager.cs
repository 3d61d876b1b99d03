// Stand-in for the frame application's SDK manager and the device behind it (neither is
// available here): one object over a plain XML device model (DeviceModel.xml beside this file
// describes the format). It holds the device's online values and the DTM's offline data set,
// the menus and the label texts, and computes every SDK answer from them. Callbacks (observer
// updates, label texts, async status) are delivered later on one background thread, in order,
// never inside the call that started them, as from a device; async status then goes on to the
// frame's UI thread (see OnFrameThread).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using System.Xml;
using SDKTYPELIBLib;

namespace DeviceStandIn
{
    public class SDKManager : ISDKManager, ISDKLabelModule2, ISDKProcessing, ISDKDDInformation2, ISDKUserInteraction
    {
        #region model
        private const int OFFLINE = 0;
        private const int ONLINE = 1;

        private enum TextKind
        {
            None,
            Label,
            EnumList,
            ValidEnumList,
            Tooltip,
            HelpFile,
            HelpTopic,
            CurrentEnumItem
        }

        /// <summary>
        /// A variable, function or menu of the device, or a module text of a scope.
        /// </summary>
        private class Entry
        {
            public string Name;
            public string Kind;             // variable, function, menu or text
            public string Type = "";        // variables: float, double, int, enum, string, bool
            public XmlElement Node;         // label, tooltip, helpTopic and item children
            public object[] Values = new object[2];
            public string Unit = "";
            public string UnitVariable;
            public string Format = "";
            public int Handling = 3;
            public bool Valid = true;
            public bool Frame;
            public int UploadId = -1;
            public int DownloadId = -1;
            public List<string> Children = new List<string>();
        }

        private class ObjectID : ISDKDDObjectID
        {
            public string Name;
            public enumSDKAccessType Access;
        }

        /// <summary>
        /// An attribute observation (Callback set) or a label module observation (LabelCallback set).
        /// </summary>
        private class Observation
        {
            public int Handle;
            public Entry Entry;
            public int Set;
            public int Cookie;
            public int Attribute;
            public ISDKObserverCallback Callback;
            public TextKind Kind;
            public ISDKLabelModuleCB LabelCallback;
            public int LabelModule;
            public string Language;
        }

        private readonly object m_Lock = new object();
        private XmlElement m_Root;
        private readonly Dictionary<string, Entry> m_Entries = new Dictionary<string, Entry>();
        private readonly Dictionary<string, Dictionary<string, Entry>> m_Scopes = new Dictionary<string, Dictionary<string, Entry>>();
        private readonly Dictionary<int, Observation> m_Observations = new Dictionary<int, Observation>();
        private readonly Dictionary<int, ISDKLabelModuleCB> m_LabelModules = new Dictionary<int, ISDKLabelModuleCB>();
        private int m_LastHandle = 0;
        private int m_LockCount = 0;
        private enumSDKConnectionState m_ConnectionState = enumSDKConnectionState.OFFLINE;
        private string m_Language = "en";
        private bool m_PrivateDialogs = true;
        private string m_DataPath;
        private readonly List<string> m_Messages = new List<string>();
        private ISynchronizeInvoke m_FrameThread;
        #endregion

        #region construction and loading
        /// <summary>
        /// Loads the model file, or the embedded DeviceModel.xml when modelFile is null.
        /// </summary>
        public SDKManager(string modelFile)
        {
            XmlDocument doc = new XmlDocument();
            if (modelFile == null)
            {
                using (Stream stream = typeof(SDKManager).Assembly.GetManifestResourceStream("DeviceStandIn.DeviceModel.xml"))
                {
                    doc.Load(stream);
                }
            }
            else
            {
                doc.Load(modelFile);
            }
            Load(doc.DocumentElement);

            m_DataPath = m_Root.GetAttribute("dataPath");
            if (m_DataPath == "")
            {
                m_DataPath = (modelFile != null) ? Path.GetDirectoryName(Path.GetFullPath(modelFile)) : Path.GetTempPath();
            }

            m_Dispatcher = new Thread(DispatcherLoop);
            m_Dispatcher.IsBackground = true;
            m_Dispatcher.Name = "SDKManager callbacks";
            m_Dispatcher.Start();
        }

        private void Load(XmlElement root)
        {
            m_Root = root;
            foreach (XmlNode node in root.ChildNodes)
            {
                XmlElement element = node as XmlElement;
                if (element == null || element.Name == "helpFile")
                {
                    continue;
                }
                if (element.Name == "scope")
                {
                    Dictionary<string, Entry> texts = new Dictionary<string, Entry>();
                    foreach (XmlElement text in element.SelectNodes("text"))
                    {
                        texts[text.GetAttribute("name")] = NewEntry(text, "text");
                    }
                    m_Scopes[element.GetAttribute("name")] = texts;
                    continue;
                }
                if (element.Name != "variable" && element.Name != "function" && element.Name != "menu")
                {
                    throw new InvalidDataException("Device model: unknown element <" + element.Name + ">");
                }
                Entry entry = NewEntry(element, element.Name);
                m_Entries[entry.Name] = entry;
                if (entry.Kind == "menu")
                {
                    foreach (XmlElement child in element.SelectNodes("ref"))
                    {
                        entry.Children.Add(child.GetAttribute("name"));
                    }
                }
                else if (entry.Kind == "function")
                {
                    entry.UploadId = ParseInt(Attribute(element, "uploadId", "-1"));
                    entry.DownloadId = ParseInt(Attribute(element, "downloadId", "-1"));
                }
                else
                {
                    entry.Type = Attribute(element, "type", "int");
                    if (!s_Types.ContainsKey(entry.Type))
                    {
                        throw new InvalidDataException("Device model: unknown type " + entry.Type + " of " + entry.Name);
                    }
                    entry.Unit = element.GetAttribute("unit");
                    entry.UnitVariable = (element.GetAttribute("unitVariable") != "") ? element.GetAttribute("unitVariable") : null;
                    entry.Format = element.GetAttribute("format");
                    entry.Handling = ParseInt(Attribute(element, "handling", "3"));
                    entry.Valid = (Attribute(element, "valid", "true") == "true");
                    entry.Frame = (element.GetAttribute("frame") == "true");
                    string value = Attribute(element, "value", (entry.Type == "string") ? "" : (entry.Type == "bool") ? "false" : "0");
                    entry.Values[OFFLINE] = ModelValue(entry, value);
                    entry.Values[ONLINE] = entry.Frame ? entry.Values[OFFLINE] : ModelValue(entry, Attribute(element, "online", value));
                }
            }

            foreach (Entry entry in m_Entries.Values)
            {
                foreach (string child in entry.Children)
                {
                    if (!m_Entries.ContainsKey(child))
                    {
                        throw new InvalidDataException("Device model: menu " + entry.Name + " names unknown " + child);
                    }
                }
                if (entry.UnitVariable != null && (!m_Entries.ContainsKey(entry.UnitVariable) || m_Entries[entry.UnitVariable].Type != "enum"))
                {
                    throw new InvalidDataException("Device model: " + entry.Name + " has no enum variable " + entry.UnitVariable);
                }
            }
        }

        private static Entry NewEntry(XmlElement element, string kind)
        {
            Entry entry = new Entry();
            entry.Name = element.GetAttribute("name");
            entry.Kind = kind;
            entry.Node = element;
            return entry;
        }

        private object ModelValue(Entry entry, string value)
        {
            try
            {
                return ConvertValue(entry, value);
            }
            catch (Exception e)
            {
                throw new InvalidDataException("Device model: value '" + value + "' of " + entry.Name + ": " + e.Message);
            }
        }

        private static string Attribute(XmlElement element, string name, string defaultValue)
        {
            return element.HasAttribute(name) ? element.GetAttribute(name) : defaultValue;
        }

        private static int ParseInt(string text)
        {
            return int.Parse(text, CultureInfo.InvariantCulture);
        }
        #endregion

        #region public members for the host program and tests
        public enumSDKConnectionState ConnectionState
        {
            get
            {
                return m_ConnectionState;
            }
            set
            {
                lock (m_Lock)
                {
                    bool goesOnline = (value == enumSDKConnectionState.ONLINE && m_ConnectionState != enumSDKConnectionState.ONLINE);
                    m_ConnectionState = value;
                    if (goesOnline)
                    {
                        // online values held back while offline are delivered now
                        foreach (Observation o in m_Observations.Values)
                        {
                            if (o.Callback != null && o.Set == ONLINE && !o.Entry.Frame && o.Attribute == (int)enumSDKStdAttributeObserver.enValue)
                            {
                                PostAttribute(o);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Language of label attributes and menu array labels; a change re-delivers them.
        /// </summary>
        public string Language
        {
            get
            {
                return m_Language;
            }
            set
            {
                lock (m_Lock)
                {
                    m_Language = value;
                    foreach (Observation o in m_Observations.Values)
                    {
                        if (o.Callback != null && (o.Attribute == (int)enumSDKStdAttributeObserver.enLabel ||
                            o.Attribute == (int)enumSDKStdAttributeObserver.XPObvMenuObject))
                        {
                            PostAttribute(o);
                        }
                    }
                }
            }
        }

        public bool PrivateDialogs
        {
            get
            {
                return m_PrivateDialogs;
            }
            set
            {
                m_PrivateDialogs = value;
            }
        }

        /// <summary>
        /// Every ErrorMessage, MessageBox, LockGUI and UnlockGUI text, in order.
        /// </summary>
        public List<string> Messages
        {
            get
            {
                return m_Messages;
            }
        }

        /// <summary>
        /// Also ISDKDDInformation.DataPath.
        /// </summary>
        public string DataPath
        {
            get
            {
                return m_DataPath;
            }
            set
            {
                m_DataPath = value;
            }
        }

        /// <summary>
        /// The variable's value of the set that access picks; null for unknown names.
        /// </summary>
        public object GetValue(enumSDKAccessType access, string variable)
        {
            lock (m_Lock)
            {
                Entry entry = Find(variable);
                return (entry != null) ? entry.Values[SetOf(access)] : null;
            }
        }

        /// <summary>
        /// Writes as the device or frame would (unit variables convert their dependants), without
        /// the handling and connection checks of ExecuteMenuObject, and notifies the observers.
        /// </summary>
        public void SetValue(enumSDKAccessType access, string variable, object value)
        {
            Entry entry = Find(variable);
            string error = (entry != null) ? Write(entry, SetOf(access), value, false) : "unknown variable " + variable;
            if (error != null)
            {
                throw new ArgumentException(error);
            }
        }

        /// <summary>
        /// The frame's UI thread (its window), on which the frame calls the modules' async status
        /// objects; null: they are called on the callback thread.
        /// </summary>
        public ISynchronizeInvoke FrameThread
        {
            get
            {
                return m_FrameThread;
            }
            set
            {
                m_FrameThread = value;
            }
        }

        /// <summary>
        /// Blocks until every queued callback has been delivered (async status may still be on its
        /// way to FrameThread).
        /// </summary>
        public void WaitIdle()
        {
            if (Thread.CurrentThread == m_Dispatcher)
            {
                return;
            }
            lock (m_Queue)
            {
                while (m_Queue.Count > 0 || m_Busy)
                {
                    Monitor.Wait(m_Queue);
                }
            }
        }
        #endregion

        #region dispatcher
        private readonly Queue<Action> m_Queue = new Queue<Action>();
        private bool m_Busy;
        private Thread m_Dispatcher;

        private void Post(Action action)
        {
            lock (m_Queue)
            {
                m_Queue.Enqueue(action);
                Monitor.PulseAll(m_Queue);
            }
        }

        private void DispatcherLoop()
        {
            while (true)
            {
                Action action;
                lock (m_Queue)
                {
                    m_Busy = false;
                    Monitor.PulseAll(m_Queue);
                    while (m_Queue.Count == 0)
                    {
                        Monitor.Wait(m_Queue);
                    }
                    action = m_Queue.Dequeue();
                    m_Busy = true;
                }
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Console.WriteLine("SDKManager: a callback threw: " + e);
                }
            }
        }

        private bool Active(Observation o)
        {
            lock (m_Lock)
            {
                return m_Observations.ContainsKey(o.Handle);
            }
        }

        /// <summary>
        /// Queues the attribute's current value; an online value waits while the device is not online.
        /// </summary>
        private void PostAttribute(Observation o)
        {
            if (o.Attribute == (int)enumSDKStdAttributeObserver.enValue && o.Set == ONLINE && !o.Entry.Frame &&
                m_ConnectionState != enumSDKConnectionState.ONLINE)
            {
                return;
            }
            object value = AttributeValue(o.Entry, o.Set, o.Attribute);
            Post(delegate
            {
                if (Active(o))
                {
                    o.Callback.Update(o.Cookie, value);
                }
            });
        }

        private void PostText(Observation o)
        {
            string text = Text(o);
            if (text != null)
            {
                Post(delegate
                {
                    if (Active(o))
                    {
                        o.LabelCallback.Update(o.Cookie, text);
                    }
                });
            }
        }

        private void PostStatus(ISDKAsyncStatus status, string error)
        {
            if (status != null)
            {
                Post(delegate
                {
                    OnFrameThread(delegate
                    {
                        if (error != null)
                        {
                            status.ErrorInformation = error;
                        }
                        status.Status = (error == null) ? enumSDKAsyncStatus.enumSdkAsync_Success : enumSDKAsyncStatus.enumSdkAsync_Error;
                    });
                });
            }
        }

        /// <summary>
        /// The modules' status objects act on their controls without marshalling (only observer
        /// and label callbacks go through their wrappers), as the frame calls them on its UI
        /// thread: status and WorkerData go on through FrameThread when there is one.
        /// </summary>
        private void OnFrameThread(Action action)
        {
            ISynchronizeInvoke frame = m_FrameThread;
            if (frame == null || !frame.InvokeRequired)
            {
                action();
                return;
            }
            frame.BeginInvoke((Action)delegate
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Console.WriteLine("SDKManager: a callback threw: " + e);
                }
            }, null);
        }

        private void Record(string text)
        {
            lock (m_Messages)
            {
                m_Messages.Add(text);
            }
            Console.WriteLine(text);
        }
        #endregion

        #region values, texts and attributes
        private Entry Find(string name)
        {
            Entry entry = null;
            if (name != null)
            {
                m_Entries.TryGetValue(name, out entry);
            }
            return entry;
        }

        /// <summary>
        /// A module text of the scope, else the device's variable, function or menu of that name.
        /// </summary>
        private Entry FindText(string scope, string name)
        {
            Dictionary<string, Entry> texts;
            Entry entry;
            if (scope != null && name != null && m_Scopes.TryGetValue(scope, out texts) && texts.TryGetValue(name, out entry))
            {
                return entry;
            }
            return Find(name);
        }

        private static int SetOf(enumSDKAccessType access)
        {
            return (access == enumSDKAccessType.SA_READ) ? ONLINE : OFFLINE;
        }

        /// <summary>
        /// The text of a language attribute of the named child (or of the element itself when
        /// child is null), falling back to "en"; null when there is none.
        /// </summary>
        private static string LanguageText(XmlElement element, string child, string language)
        {
            if (element != null && child != null)
            {
                element = element.SelectSingleNode(child) as XmlElement;
            }
            if (element == null)
            {
                return null;
            }
            if (element.HasAttribute(language))
            {
                return element.GetAttribute(language);
            }
            return element.HasAttribute("en") ? element.GetAttribute("en") : null;
        }

        private static XmlElement Item(Entry entry, object value)
        {
            string key = Convert.ToString(value, CultureInfo.InvariantCulture);
            foreach (XmlElement item in entry.Node.SelectNodes("item"))
            {
                if (item.GetAttribute("value") == key)
                {
                    return item;
                }
            }
            return null;
        }

        private static string ItemList(Entry entry, string language)
        {
            StringBuilder list = new StringBuilder();
            foreach (XmlElement item in entry.Node.SelectNodes("item"))
            {
                list.Append(list.Length > 0 ? "|" : "").Append(item.GetAttribute("value")).Append('=').Append(LanguageText(item, null, language));
            }
            return (list.Length > 0) ? list.ToString() : null;
        }

        private string LabelOf(Entry entry)
        {
            return LanguageText(entry.Node, "label", m_Language) ?? entry.Name;
        }

        private string UnitOf(Entry entry, int set)
        {
            if (entry.UnitVariable == null)
            {
                return entry.Unit;
            }
            XmlElement item = Item(m_Entries[entry.UnitVariable], m_Entries[entry.UnitVariable].Values[set]);
            return (item != null) ? LanguageText(item, null, m_Language) : "";
        }

        // model type -> CLR type and SDK data type
        private static readonly Dictionary<string, KeyValuePair<Type, enumSDKVariableType>> s_Types = new Dictionary<string, KeyValuePair<Type, enumSDKVariableType>>
        {
            { "float", new KeyValuePair<Type, enumSDKVariableType>(typeof(float), enumSDKVariableType.SDK_VARIABLE_TYPE_FLOAT) },
            { "double", new KeyValuePair<Type, enumSDKVariableType>(typeof(double), enumSDKVariableType.SDK_VARIABLE_TYPE_EDD_FLOAT) },
            { "int", new KeyValuePair<Type, enumSDKVariableType>(typeof(int), enumSDKVariableType.SDK_VARIABLE_TYPE_INTEGER_S32) },
            { "uint", new KeyValuePair<Type, enumSDKVariableType>(typeof(uint), enumSDKVariableType.SDK_VARIABLE_TYPE_UNSIGNED_U32) },
            { "enum", new KeyValuePair<Type, enumSDKVariableType>(typeof(int), enumSDKVariableType.SDK_VARIABLE_TYPE_ENUMERATED) },
            { "string", new KeyValuePair<Type, enumSDKVariableType>(typeof(string), enumSDKVariableType.SDK_VARIABLE_TYPE_VISIBLE_STRING) },
            { "bool", new KeyValuePair<Type, enumSDKVariableType>(typeof(byte), enumSDKVariableType.SDK_VARIABLE_TYPE_BOOLEAN_T) }
        };

        /// <summary>
        /// The value in the variable's type; throws when it does not convert or is no enum item.
        /// </summary>
        private static object ConvertValue(Entry entry, object value)
        {
            bool flag;
            if (entry.Type == "bool" && value is string && bool.TryParse((string)value, out flag))
            {
                value = flag;
            }
            object result = Convert.ChangeType(value, s_Types[entry.Type].Key, CultureInfo.InvariantCulture);
            if (entry.Type == "enum" && Item(entry, result) == null)
            {
                throw new FormatException(result + " is no item of " + entry.Name);
            }
            return result;
        }

        /// <summary>
        /// The menu array: one row { child id, child label, variety } per child.
        /// </summary>
        private object[,] MenuArray(Entry menu)
        {
            object[,] array = new object[menu.Children.Count, 3];
            for (int i = 0; i < menu.Children.Count; i++)
            {
                Entry child = m_Entries[menu.Children[i]];
                array[i, 0] = child.Name;
                array[i, 1] = LabelOf(child);
                array[i, 2] = (int)((child.Kind == "menu") ? enumPanelVariableVarieties.APP_MENU :
                    (child.Kind == "function") ? enumPanelVariableVarieties.APP_FUNCTION : enumPanelVariableVarieties.VARIABLE);
            }
            return array;
        }

        private object AttributeValue(Entry entry, int set, int attribute)
        {
            switch ((enumSDKStdAttributeObserver)attribute)
            {
                case enumSDKStdAttributeObserver.enValue:
                    return entry.Values[set];
                case enumSDKStdAttributeObserver.enLabel:
                    return LabelOf(entry);
                case enumSDKStdAttributeObserver.enValidity:
                    return entry.Valid;
                case enumSDKStdAttributeObserver.enHandling:
                    return entry.Handling;
                case enumSDKStdAttributeObserver.XPObvMenuObject:
                    return (entry.Kind == "menu") ? MenuArray(entry) : null;
                case enumSDKStdAttributeObserver.enum_StdAttributeDataType:
                    return (int)((entry.Kind == "variable") ? s_Types[entry.Type].Value : enumSDKVariableType.SDK_VARIABLE_TYPE_UNKNOWN);
                case enumSDKStdAttributeObserver.enum_StdAttributeUnitString:
                    return UnitOf(entry, set);
                default:
                    return entry.Format;
            }
        }

        /// <summary>
        /// The current text of a label module observation; null when the model has none.
        /// </summary>
        private string Text(Observation o)
        {
            switch (o.Kind)
            {
                case TextKind.Label:
                    return LanguageText(o.Entry.Node, "label", o.Language);
                case TextKind.Tooltip:
                    return LanguageText(o.Entry.Node, "tooltip", o.Language);
                case TextKind.HelpTopic:
                    return LanguageText(o.Entry.Node, "helpTopic", o.Language);
                case TextKind.HelpFile:
                    return LanguageText(m_Root, "helpFile", o.Language);
                case TextKind.EnumList:
                case TextKind.ValidEnumList:
                    return ItemList(o.Entry, o.Language);
                default:
                    if (o.Entry.Kind != "variable" || o.Entry.Type != "enum")
                    {
                        return null;
                    }
                    XmlElement item = Item(o.Entry, o.Entry.Values[o.Set]);
                    return (item != null) ? LanguageText(item, null, o.Language) : Convert.ToString(o.Entry.Values[o.Set], CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Writes the value into the set and notifies; returns the error, or null on success.
        /// With check, read-only variables and online writes while not online are refused.
        /// </summary>
        private string Write(Entry entry, int set, object value, bool check)
        {
            if (entry.Kind != "variable")
            {
                return entry.Name + " is no variable";
            }
            if (check && (entry.Handling & 0x02) == 0)
            {
                return entry.Name + " is read-only";
            }
            if (check && set == ONLINE && !entry.Frame && m_ConnectionState != enumSDKConnectionState.ONLINE)
            {
                return "the device is not online";
            }
            object newValue;
            try
            {
                newValue = ConvertValue(entry, value);
            }
            catch (Exception e)
            {
                return "cannot write '" + value + "' to " + entry.Name + ": " + e.Message;
            }
            lock (m_Lock)
            {
                double oldFactor = Factor(entry, entry.Values[set]);
                double newFactor = Factor(entry, newValue);
                Store(entry, set, newValue);
                // a unit variable converts the values that are given in its unit
                foreach (Entry dependant in m_Entries.Values)
                {
                    if (dependant.UnitVariable == entry.Name && oldFactor > 0 && newFactor > 0)
                    {
                        double converted = Convert.ToDouble(dependant.Values[set], CultureInfo.InvariantCulture) * oldFactor / newFactor;
                        Store(dependant, set, ConvertValue(dependant, converted));
                    }
                }
            }
            return null;
        }

        private static double Factor(Entry unitVariable, object value)
        {
            XmlElement item = (unitVariable.Type == "enum") ? Item(unitVariable, value) : null;
            return (item != null && item.HasAttribute("factor")) ? double.Parse(item.GetAttribute("factor"), CultureInfo.InvariantCulture) : 0;
        }

        /// <summary>
        /// Stores a value (both sets for a frame variable) and queues the notifications: value and
        /// current enum item of the variable, unit strings of the variables in its unit.
        /// </summary>
        private void Store(Entry entry, int set, object value)
        {
            lock (m_Lock)
            {
                entry.Values[set] = value;
                if (entry.Frame)
                {
                    entry.Values[1 - set] = value;
                }
                foreach (Observation o in m_Observations.Values)
                {
                    if (o.Set != set && !entry.Frame)
                    {
                        continue;
                    }
                    if (o.Entry == entry && o.Callback != null && o.Attribute == (int)enumSDKStdAttributeObserver.enValue)
                    {
                        PostAttribute(o);
                    }
                    else if (o.Entry == entry && o.Kind == TextKind.CurrentEnumItem)
                    {
                        PostText(o);
                    }
                    else if (o.Entry != null && o.Entry.UnitVariable == entry.Name && o.Callback != null &&
                        o.Attribute == (int)enumSDKStdAttributeObserver.enum_StdAttributeUnitString)
                    {
                        PostAttribute(o);
                    }
                }
            }
        }
        #endregion

        #region ISDKManager
        public ISDKDDInformation DDInformation
        {
            get
            {
                return this;
            }
        }

        public ISDKProcessing DDProcessing
        {
            get
            {
                return this;
            }
        }

        public ISDKDDObjectID GetObjectID(enumSDKAccessType enAccess, string strName)
        {
            if (Find(strName) == null)
            {
                return null;
            }
            ObjectID id = new ObjectID();
            id.Name = strName;
            id.Access = enAccess;
            return id;
        }

        public void LockGUI()
        {
            Record("LockGUI (" + Interlocked.Increment(ref m_LockCount) + ")");
        }

        public void UnlockGUI()
        {
            Record("UnlockGUI (" + Interlocked.Decrement(ref m_LockCount) + ")");
        }

        public int StartAttributeObservation(enumSDKAccessType enAccess, string strVariable, enumSDKStdAttributeObserver enAttribute, ISDKObserverCallback pCallback, int lCookie, out int hObserver)
        {
            hObserver = 0;
            lock (m_Lock)
            {
                Entry entry = Find(strVariable);
                if (entry == null || pCallback == null || enAttribute < enumSDKStdAttributeObserver.enValue ||
                    enAttribute > enumSDKStdAttributeObserver.enum_StdAttributeFormatString)
                {
                    return 1;
                }
                Observation o = new Observation();
                o.Handle = ++m_LastHandle;
                o.Entry = entry;
                o.Set = SetOf(enAccess);
                o.Attribute = (int)enAttribute;
                o.Callback = pCallback;
                o.Cookie = lCookie;
                m_Observations.Add(o.Handle, o);
                PostAttribute(o);
                hObserver = o.Handle;
                return 0;
            }
        }

        public void StopAttributeObservation(int hObserver)
        {
            lock (m_Lock)
            {
                m_Observations.Remove(hObserver);
            }
        }
        #endregion

        #region ISDKLabelModule, ISDKLabelModule2
        public int Attach(ISDKLabelModuleCB pCallback, string strComponentID)
        {
            lock (m_Lock)
            {
                m_LabelModules.Add(++m_LastHandle, pCallback);
                return m_LastHandle;
            }
        }

        public void Detach(int hLabelModule)
        {
            lock (m_Lock)
            {
                m_LabelModules.Remove(hLabelModule);
                foreach (Observation o in new List<Observation>(m_Observations.Values))
                {
                    if (o.LabelCallback != null && o.LabelModule == hLabelModule)
                    {
                        m_Observations.Remove(o.Handle);
                    }
                }
            }
        }

        public void StopObservation(int hObserver)
        {
            StopAttributeObservation(hObserver);
        }

        private int StartText(int hLabelModule, TextKind kind, enumSDKAccessType access, string variable, string language, string scope, int cookie, out int hObserver)
        {
            hObserver = 0;
            lock (m_Lock)
            {
                Observation o = new Observation();
                o.Kind = kind;
                o.LabelModule = hLabelModule;
                o.Entry = (kind == TextKind.HelpFile) ? null : FindText(scope, variable);
                o.Set = SetOf(access);
                o.Cookie = cookie;
                o.Language = string.IsNullOrEmpty(language) ? m_Language : language;
                if (!m_LabelModules.TryGetValue(hLabelModule, out o.LabelCallback) ||
                    (kind != TextKind.HelpFile && o.Entry == null) || Text(o) == null)
                {
                    return 1;
                }
                o.Handle = ++m_LastHandle;
                m_Observations.Add(o.Handle, o);
                PostText(o);
                hObserver = o.Handle;
                return 0;
            }
        }

        public int StartLabelObservation(int hLabelModule, enumSDKAccessType enAccess, string strVariable, string strLanguage, string strScope, int lCookie, out int hObserver)
        {
            return StartText(hLabelModule, TextKind.Label, enAccess, strVariable, strLanguage, strScope, lCookie, out hObserver);
        }

        public int StartEnumListObservation(int hLabelModule, enumSDKAccessType enAccess, string strVariable, string strLanguage, string strScope, int lCookie, out int hObserver)
        {
            return StartText(hLabelModule, TextKind.EnumList, enAccess, strVariable, strLanguage, strScope, lCookie, out hObserver);
        }

        public int StartValidEnumListObservation(int hLabelModule, enumSDKAccessType enAccess, string strVariable, string strLanguage, string strScope, bool bValue, int lCookie, out int hObserver)
        {
            return StartText(hLabelModule, TextKind.ValidEnumList, enAccess, strVariable, strLanguage, strScope, lCookie, out hObserver);
        }

        public int StartTooltipObservation(int hLabelModule, enumSDKAccessType enAccess, string strVariable, string strLanguage, string strScope, int lCookie, out int hObserver)
        {
            return StartText(hLabelModule, TextKind.Tooltip, enAccess, strVariable, strLanguage, strScope, lCookie, out hObserver);
        }

        public int StartHelpFileObservation(int hLabelModule, string strLanguage, int lCookie, out int hObserver)
        {
            return StartText(hLabelModule, TextKind.HelpFile, enumSDKAccessType.enumSDKAccessGlobal, null, strLanguage, null, lCookie, out hObserver);
        }

        public int StartHelpTopicObservation(int hLabelModule, enumSDKAccessType enAccess, string strVariable, string strLanguage, string strScope, int lCookie, out int hObserver)
        {
            return StartText(hLabelModule, TextKind.HelpTopic, enAccess, strVariable, strLanguage, strScope, lCookie, out hObserver);
        }

        public int StartCurrentEnumItemObservation(int hLabelModule, enumSDKAccessType enAccess, string strVariable, string strLanguage, string strScope, bool bValue, int lCookie, out int hObserver)
        {
            return StartText(hLabelModule, TextKind.CurrentEnumItem, enAccess, strVariable, strLanguage, strScope, lCookie, out hObserver);
        }
        #endregion

        #region ISDKProcessing
        public void StartMenu(ISDKDDObjectID pMenu, ISDKAsyncStatus pStatus)
        {
            PostStatus(pStatus, null);
        }

        public void EnterMenuObject(ISDKDDObjectID pMenu, ISDKDDObjectID pObject, ISDKAsyncStatus pStatus)
        {
            PostStatus(pStatus, null);
        }

        public void ExitMenuObject(ISDKDDObjectID pMenu, ISDKDDObjectID pObject, ISDKAsyncStatus pStatus)
        {
            PostStatus(pStatus, null);
        }

        public void ExitMenu(ISDKDDObjectID pMenu, ISDKAsyncStatus pStatus)
        {
            PostStatus(pStatus, null);
        }

        /// <summary>
        /// Writes a variable into the set of the object's access type, or runs the invoke function.
        /// </summary>
        public void ExecuteMenuObject(ISDKDDObjectID pMenu, ISDKDDObjectID pObject, object varValue, ISDKAsyncStatus pStatus)
        {
            ObjectID id = pObject as ObjectID;
            Entry entry = (id != null) ? Find(id.Name) : null;
            if (entry != null && entry.Kind == "function")
            {
                RunFunction(entry, varValue, pStatus);
            }
            else
            {
                PostStatus(pStatus, (entry != null) ? Write(entry, SetOf(id.Access), varValue, true) : "unknown object");
            }
        }

        /// <summary>
        /// Upload copies every online value to the offline set, download the other way; both need
        /// the device online and report progress 0..100 in WorkerData before the final status.
        /// </summary>
        private void RunFunction(Entry function, object value, ISDKAsyncStatus status)
        {
            int operation = -1;
            try
            {
                operation = Convert.ToInt32(value, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
            }
            if (operation != function.UploadId && operation != function.DownloadId)
            {
                PostStatus(status, "unknown function id " + value);
                return;
            }
            if (m_ConnectionState != enumSDKConnectionState.ONLINE)
            {
                PostStatus(status, "the device is not online");
                return;
            }
            int from = (operation == function.UploadId) ? ONLINE : OFFLINE;
            for (int progress = 0; progress <= 100; progress += 10)
            {
                int workerData = progress;
                Post(delegate
                {
                    Thread.Sleep(20);
                    if (status != null)
                    {
                        OnFrameThread(delegate { status.WorkerData = workerData; });
                    }
                });
            }
            Post(delegate
            {
                lock (m_Lock)
                {
                    foreach (Entry entry in m_Entries.Values)
                    {
                        if (entry.Kind == "variable" && !entry.Frame && !Equals(entry.Values[from], entry.Values[1 - from]))
                        {
                            Store(entry, 1 - from, entry.Values[from]);
                        }
                    }
                }
                PostStatus(status, null);
            });
        }
        #endregion

        #region ISDKDDInformation2
        public int DeviceVersion
        {
            get
            {
                return ParseInt(Attribute(m_Root, "deviceVersion", "0"));
            }
        }

        public int ManufacturerID
        {
            get
            {
                return ParseInt(Attribute(m_Root, "manufacturerId", "0"));
            }
        }

        public int DeviceID
        {
            get
            {
                return ParseInt(Attribute(m_Root, "deviceId", "0"));
            }
        }

        public string DDLVersion
        {
            get
            {
                return m_Root.GetAttribute("ddlVersion");
            }
        }

        public string DtmDescription
        {
            get
            {
                return m_Root.GetAttribute("description");
            }
        }
        #endregion

        #region ISDKUserInteraction
        public bool PrivateDialogEnabled()
        {
            return m_PrivateDialogs;
        }

        public void ErrorMessage(string strTitle, string strText)
        {
            Record("ErrorMessage: " + strTitle + ": " + strText);
        }

        public enumSDKMessageBoxButton MessageBox(string strTitle, string strText, enumSDKMessageBoxTypes enType,
            enumSDKMessageBoxButtonGroup enButtons, enumSDKMessageBoxButton enDefault)
        {
            Record("MessageBox: " + strTitle + ": " + strText);
            return enumSDKMessageBoxButton.enumSDKMessageBoxButton1;
        }
        #endregion
    }
}
