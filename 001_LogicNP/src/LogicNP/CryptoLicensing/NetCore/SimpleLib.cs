/*
 * Encrypts and decrypts byte arrays with raw RSA arithmetic, builds a small tree from an
 * XmlReader, wraps a thread-pool timer, and declares native and COM entry points, along with small
 * array factories and single-field static holders. Encrypt and Decrypt choose public or CRT
 * private key parameters from the first key byte and initialise an RsaEngine through
 * RsaManager.Init. They then cut the data into fixed-size blocks, pass each block through
 * ConvertInput, ProcessBlock and ConvertOutput, and join the results. Init must run before any
 * block call. SimpleXmlNode.FromReader tracks open elements on a stack, and the typed GetAttribute
 * overloads fall back to a caller default on any failure.
 */
using System;
using System.Text;
using System.Security;
using System.IO;
using System.IO.IsolatedStorage;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using LogicNP.CryptoLicensing;
using System.Xml;
using System.Runtime.InteropServices;
using System.Resources;
using System.Threading;
using System.Net;

namespace LogicNP.CryptoLicensing.NetCore {
    /// <summary>
    /// The main RSA manager class responsible for creating the RSA keys,
    /// fragment data into blocks and perform encryption and decryption.
    /// </summary>
    class RsaManager {

        /// <summary>
        /// Stays null until the first Init call; ProcessBlock checks for that, but the block-size
        /// getters call straight through, so Init must come first.
        /// </summary>
        RsaEngine engine;

        public RsaManager() { 
        }

        //==========================================================================
        // Algorithm name.
        //==========================================================================
        internal string AlgorithmName {
            get {
                return "RSA";
            }
        }

        //==========================================================================
        // Initialise engine.
        // Engine is reset with key param settings.
        //==========================================================================
        internal void Init(bool forEncryption, KeyParameters keyParams) {

            // The engine is created once and reused, and each Init call only replaces its key and
            // direction.
            if (engine == null) {
                engine = new RsaEngine();
            }

            engine.Init(forEncryption, keyParams);
        }

        //==========================================================================
        // Returns the input block size of the engine.
        //==========================================================================
        internal int GetInputBlockSize() {
            // Depends on the direction given to Init: encryption returns the smaller plaintext
            // size, decryption the full modulus byte size.
            return engine.GetInputBlockSize();
        }

        //==========================================================================
        // Returns the output block size of the engine.
        //==========================================================================
        internal int GetOutputBlockSize() {
            return engine.GetOutputBlockSize();
        }

        //==========================================================================
        // Take an arbitrary block of data and run it through the
        // engine, returning the processed bytes.
        //==========================================================================
        internal byte[] ProcessBlock(byte[] input, int offset, int length) {

            if (engine == null) {
                throw new InvalidOperationException("RSA engine not initialised");
            }
            // Bytes become a BigInteger, go through the modular exponentiation, and come back as
            // bytes; when encrypting, the output is left-padded to the full block width.
            return engine.ConvertOutput(engine.ProcessBlock(engine.ConvertInput(input, offset, length)));
        }

        internal static KeyPair GenerateKeyPair(int keySize) {
            
            RsaKeyPairGenerator rsaProvider = new RsaKeyPairGenerator();
            // Key generation draws its randomness from RNGCryptoServiceProvider, and keySize is
            // passed unchanged to the generator.
            rsaProvider.Init(new KeyGenerationParameters(new RNGCryptoServiceProvider(), keySize));
            return rsaProvider.GenerateKeyPair();
        }

        internal static byte[] Encrypt(byte[] data, byte[] key) {
            
            RsaManager manager = new RsaManager();
            KeyParameters rsaParams;

            // A leading zero byte selects public key parameters and any other value selects CRT
            // private parameters, so an empty key array fails here with IndexOutOfRangeException.
            if (key[0] == 0) {
                rsaParams = RsaKeyParameters.FromBytes(key);
            } else {
                rsaParams = RsaPrivateCrtKeyParameters.FromBytes(key);
            }
            
            manager.Init(true, rsaParams);
 
            // For a 1024-bit modulus this is (1024-1)/8 = 127 bytes, so each block is numerically
            // smaller than the modulus.
            int inBlockSize = manager.GetInputBlockSize();

            ArrayList block = new ArrayList();

            int inOff = 0;

            // Empty data skips the loop and returns an empty array. With 300 bytes and a 1024-bit
            // key, the blocks are 127, 127 and 46 bytes, and each becomes 128 bytes of ciphertext,
            // 384 in all.
            while (inOff < data.Length) {
                int length = Math.Min(inBlockSize, data.Length - inOff);
                block.AddRange(manager.ProcessBlock(data, inOff, length));
                // Advances by the full block size even after a short final block, which pushes
                // inOff past data.Length and ends the loop.
                inOff += inBlockSize;
            } 

            // Converts the untyped ArrayList of boxed bytes into a real byte[] through the byte
            // type handle.
            return (byte[])block.ToArray(Type.GetTypeFromHandle(ByteTypeHandle.Get()));
        }

        internal static byte[] Decrypt(byte[] data, byte[] key) {
                     
            RsaManager manager = new RsaManager();
            KeyParameters rsaParams;

            if (key[0] == 0) {
                rsaParams = RsaKeyParameters.FromBytes(key);
            } else {
                rsaParams = RsaPrivateCrtKeyParameters.FromBytes(key);
            }
            
            manager.Init(false, rsaParams);
 
            // When decrypting, the sizes swap: a 1024-bit key reads 128-byte ciphertext blocks and
            // expects up to 127 plaintext bytes from each.
            int inBlockSize = manager.GetInputBlockSize();
            int plainBlockSize = manager.GetOutputBlockSize();

            ArrayList block = new ArrayList();

            int inOff = 0;

            while (inOff < data.Length) {
                int length = Math.Min(inBlockSize, data.Length - inOff);
                byte[] plain = manager.ProcessBlock(data, inOff, length);
                // A result shorter than plainBlockSize is left-padded with zeros for every block
                // but the last, so each earlier block adds exactly plainBlockSize bytes. For
                // example, 125 recovered bytes get 2 zeros in front; the last block is never
                // padded because its plaintext length is free.
                if (inOff + inBlockSize < data.Length && plain.Length < plainBlockSize) {
                    block.AddRange(ByteArrayFactory.Create(plainBlockSize - plain.Length));
                }
                block.AddRange(plain);
                inOff += inBlockSize;
            }

            return (byte[])block.ToArray(Type.GetTypeFromHandle(ByteTypeHandle.Get()));
        }
    }

    /// <summary>
    /// Encrypt and decrypt methods use this class.
    /// </summary>
    class RsaEngine {
        /// <summary>
        /// Set by Init; its static type is RsaKeyParameters, and ProcessBlock tests it for the CRT
        /// subtype.
        /// </summary>
        RsaKeyParameters key;
        bool encrypting;
        /// <summary>
        /// Bit length of the modulus, from which both block sizes are derived.
        /// </summary>
        int bitSize;
        
        public RsaEngine() {
        }

        //==========================================================================
        // Initialise the RSA engine.
        //==========================================================================
        internal void Init(bool forEncryption, KeyParameters keyParams) {
            // The cast throws InvalidCastException if keyParams is not an RsaKeyParameters.
            key = (RsaKeyParameters)keyParams;
            encrypting = forEncryption;

            bitSize = key.Modulus.BitLength;
        }

        //==========================================================================
        // Determines RSA input block size.
        //==========================================================================
        internal int GetInputBlockSize() {
            // Dividing (bitSize - 1) by 8 keeps an encryption input below the modulus. For
            // example, a 1025-bit modulus gives 128 input bytes and 129 output bytes.
            if (encrypting) {
                return (bitSize - 1) / 8;
            }

            // Rounds up to whole bytes, so a 2048-bit modulus gives 256-byte ciphertext blocks.
            return (bitSize + 7) / 8;
        }

        //==========================================================================
        // Determines RSA output block size.
        //==========================================================================
        internal int GetOutputBlockSize() {
            if (encrypting) {
                return (bitSize + 7) / 8;
            }

            return (bitSize - 1) / 8;
        }

        //==========================================================================
        // Convert byte[] into BigInteger for processing.
        //==========================================================================
        internal BigInteger ConvertInput(byte[] input, int offset, int length) {

            byte[] temp;

            // Copies only when a sub-range is requested; a call covering the whole array uses it
            // as it is.
            if (offset != 0 || length != input.Length) {
                temp = ByteArrayFactory.Create(length);
                Array.Copy(input, offset, temp, 0, length);
            } else {
                temp = input;
            }
            return new BigInteger(1, temp);
        }

        //==========================================================================
        // Return input bigint in bytes after applying RSA operation is applied.
        //==========================================================================
        internal byte[] ConvertOutput(BigInteger input) {
            
            byte[] bigArr = input.ToByteArrayUnsigned();
 
            // Only ciphertext is widened, so every encrypted block has the same width, which
            // Decrypt needs to step through the data. For example, a 126-byte result under a
            // 1024-bit key is copied to offset 2 of a zeroed 128-byte array.
            if (encrypting) {
                int outputSize = GetOutputBlockSize();

                if (bigArr.Length < outputSize) {
                    byte[] temp = ByteArrayFactory.Create(outputSize);
                    bigArr.CopyTo(temp, temp.Length - bigArr.Length);
                    bigArr = temp;
                }
            }
            return bigArr;
        }

        //==========================================================================
        // Perform RSA operation on block of data.
        //==========================================================================
        internal BigInteger ProcessBlock(BigInteger input) {
            
            // The CRT private path computes m1 = c^dP mod p and m2 = c^dQ mod q. It then forms h =
            // (m1 - m2) * qInv mod p and returns m2 + h*q, which equals c^d mod n.
            if (key is RsaPrivateCrtKeyParameters) {
                RsaPrivateCrtKeyParameters rsaKeyParams = (RsaPrivateCrtKeyParameters)key;

                BigInteger p = rsaKeyParams.P;
                BigInteger q = rsaKeyParams.Q;
                BigInteger d_p = rsaKeyParams.DP;
                BigInteger d_q = rsaKeyParams.DQ;
                BigInteger u = rsaKeyParams.InverseQ;
                BigInteger res1 = input.Remainder(p).ModPow(d_p, p);
                BigInteger res2 = input.Remainder(q).ModPow(d_q, q);

                return res1.Subtract(res2).Multiply(u).Mod(p).Multiply(q).Add(res2);
            }
            
            // Any key without CRT values falls back to one exponentiation with its Exponent over
            // the full Modulus.
            return input.ModPow(key.Exponent, key.Modulus);
        }
    }

    /// <summary>
    /// Represents an XML node
    /// </summary>
    class SimpleXmlNode {

        /// <summary>
        /// Holds reader.Name, including any prefix; it stays null on the synthetic root that
        /// FromReader returns.
        /// </summary>
        internal string name;
        /// <summary>
        /// Created lazily by the Children getter, while HasChildren, FirstChild and LastChild read
        /// it without allocating it.
        /// </summary>
        internal List<SimpleXmlNode> children;

        /// <summary>
        /// Keyed by attribute local name and created lazily through Attributes.
        /// </summary>
        internal Dictionary<string, string> attributes;

        internal SimpleXmlNode() {
        }

        public override string ToString() {
            return name;
        }

        internal bool HasChildren {
            get { return children != null && children.Count > 0; }
        }

        internal List<SimpleXmlNode> Children {
            get {
                if (children == null) {
                    children = new List<SimpleXmlNode>();
                }
                return children;
            }
        }

        internal SimpleXmlNode FirstChild {
            get {
                if (children == null || children.Count < 1) {
                    return null;
                }
                return children[0];
            }
        }

        internal SimpleXmlNode LastChild {
            get {
                if (children == null || children.Count < 1) {
                    return null;
                }
                return children[children.Count - 1];
            }
        }

        internal Dictionary<string, string> Attributes {
            get {
                if (attributes == null) {
                    attributes = new Dictionary<string, string>();
                }
                return attributes;
            }
        }

        /// <summary>
        /// Returns a nameless root whose children are the top-level elements; only elements,
        /// attributes and end tags are kept, and text, comments and other node types are dropped.
        /// </summary>
        internal static SimpleXmlNode FromReader(XmlReader reader) {

            // Serves as a stack of open elements, with the synthetic root at the bottom; new
            // elements attach to the top entry.
            ArrayList list = new ArrayList();
            SimpleXmlNode xmlDocument = new SimpleXmlNode();

            list.Add(xmlDocument);

            while (reader.Read()) {
                switch (reader.NodeType) {
                    case XmlNodeType.Element:
                        // Read before moving to the attributes, because the reader then sits on an
                        // attribute node and no longer reports the element's emptiness.
                        bool isEmptyElement = reader.IsEmptyElement;
                        SimpleXmlNode temp = new SimpleXmlNode();
                        temp.name = reader.Name;

                        if (reader.HasAttributes) {
                            reader.MoveToFirstAttribute();
                            // Adding a second attribute with the same local name under another
                            // prefix throws ArgumentException from Dictionary.Add.
                            temp.Attributes.Add(reader.LocalName, reader.Value);

                            while (reader.MoveToNextAttribute()) {
                                temp.Attributes.Add(reader.LocalName, reader.Value);
                            }
                        }            
                        (list[list.Count - 1] as SimpleXmlNode).Children.Add(temp);

                        // A self-closing element produces no EndElement, so pushing it would leave
                        // it on the stack. For `<a x="1"><b/></a>` the stack goes [root] to
                        // [root,a], b is attached without being pushed, and the end tag pops a.
                        if (!isEmptyElement) {
                            list.Add(temp);
                        }
                        break;
                    case XmlNodeType.EndElement:
                        // Each end tag pops the element its start tag pushed, so after the whole
                        // document only the root remains at index 0.
                        list.RemoveAt(list.Count - 1);
                        break;
                }
            }
            return list[0] as SimpleXmlNode;
        }

        /// <summary>
        /// Searches direct children only and compares names exactly, including any prefix; the
        /// caller always gets a new list, which is empty when nothing matches.
        /// </summary>
        internal List<SimpleXmlNode> FindChildren(string name) {
            List<SimpleXmlNode> list = new List<SimpleXmlNode>();

            if (children == null) {
                return list;
            }

            foreach (SimpleXmlNode temp in children) {
                if (temp.name == name) {
                    list.Add(temp);
                }
            }

            return list;
        }
        
        /// <summary>
        /// A missing key makes the dictionary indexer throw, and a bad number makes the parse
        /// throw; the empty catch turns both into defaultValue. For example, "42" yields 42 and
        /// "4x" yields the default.
        /// </summary>
        internal int GetAttribute(string name, int defaultValue) {
			
			int iReturn = defaultValue;
			
			try {
                if (attributes != null) {
					Object oTemp = attributes[name];
                    if (oTemp != null) {
						// Parses with the invariant culture, so the result does not depend on the
						// thread's current culture.
						iReturn = System.Int32.Parse((string)oTemp, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
					}
				}
			} catch { }
			
			return iReturn;
		}
		
        /// <summary>
        /// Uses the same fallback rules as the int overload, reading up to the Int64 range.
        /// </summary>
        internal long GetAttribute(string name, long defaultValue) {
			
			long iReturn = defaultValue;
			
			try {
				if (attributes != null) {
					Object oTemp = attributes[name];
                    if (oTemp != null) {
						iReturn = System.Int64.Parse((string)oTemp, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
					}
				}
			} catch { }
			
			return iReturn;
		}
		
        /// <summary>
        /// Uses the same fallback rules, parsing a float in the invariant culture.
        /// </summary>
        internal float GetAttribute(string name, float defaultValue) {
			
			float iReturn = defaultValue;
			
			try {
				if (attributes != null) {
					Object oTemp = attributes[name];
                    if (oTemp != null) {
						iReturn = System.Single.Parse((string)oTemp, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
					}
				}
			} catch { }
			
			return iReturn;
		}
		
        /// <summary>
        /// The attribute holds a DateTime tick count: "0" gives DateTime.MinValue, and a negative
        /// or too-large count throws inside the try, so the default is returned.
        /// </summary>
        internal System.DateTime GetAttribute(string name, System.DateTime defaultValue) {
			
			System.DateTime dtReturn = defaultValue;
			
			try {
				if (attributes != null) {
					Object oTemp = attributes[name];
                    if (oTemp != null) {
						
						long iValue = System.Int64.Parse((string)oTemp, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
						dtReturn = new System.DateTime(iValue);
					}
				}
			} catch { }
			
			return dtReturn;
		}
		
        /// <summary>
        /// Boolean.Parse accepts "true" or "false" in any case, plus surrounding spaces; "1" or
        /// "yes" returns the default.
        /// </summary>
        internal bool GetAttribute(string name, bool defaultValue) {
			
			bool bReturn = defaultValue;
			
			try {
				if (attributes != null) {
					Object oTemp = attributes[name];
                    if (oTemp != null) {
						bReturn = System.Boolean.Parse((string)oTemp);
					}
				}
			} catch { }
			
			return bReturn;
		}
		
        /// <summary>
        /// Returns the raw attribute text, or defaultValue when there are no attributes or the key
        /// is missing.
        /// </summary>
        internal string GetAttribute(string name, string defaultValue) {
			
			string sReturn = defaultValue;
			
			try {
				if (attributes != null) {
					Object oTemp = attributes[name];
                    if (oTemp != null) {
						sReturn = (string)oTemp;
					}
				}
			} catch { }
			
			return sReturn;
		}
	}

    /// <summary>
    /// This class is a more friendly wrapper for a standard timer.  The user provides a 
    /// delegate to be executed when the timer triggers.
    /// </summary>
    class TimerWrapper : IDisposable {

        /// <summary>
        /// Keeps the callback delegate referenced by this wrapper for as long as the wrapper lives.
        /// </summary>
        TimerCallback timerCallback;
        EventHandler eventHandler;
        internal DateTime startTime;

        private Timer timer;

        //==========================================================================
        // The constructor saves the event delegate, then sets up the timer and its
        // associated delegate.
        //==========================================================================
        internal TimerWrapper(UInt32 dueTime, UInt32 period, EventHandler handler) {

            eventHandler = handler;
            timerCallback = new TimerCallback(OnTimer);
            // The timer starts at once: the first tick comes after dueTime milliseconds, then one
            // every period milliseconds, on thread-pool threads, so handlers must cope with
            // running concurrently.
            timer = new Timer(timerCallback, null, dueTime, period);
            // Records local time just after the timer is created.
            startTime = DateTime.Now;
        }

        //==========================================================================
        // The handler for timer events.  The delegate's target is this class, so 
        // that this event handler is always existing.
        //==========================================================================
        private void OnTimer(Object state) {

            if (eventHandler != null) {
                // The wrapper itself is passed as sender, so a handler can call Stop on it.
                eventHandler(this, EventArgs.Empty);
            }
        }

        //=========================================================================
        // Dispose stops the timer, but does not dispose of the event.
        //=========================================================================
        void IDisposable.Dispose() {
            Stop();
        }

        internal void Stop() {
            if (timer != null) {
                timer.Dispose();
                // The disposed timer is replaced by the value held in DiskSet.rootUserData; if
                // that value is null, later Stop calls do nothing.
                timer = DiskSet.rootUserData;
            }
        }
    }

    /// <summary>
    /// Wrapper class for some win 32 apis
    /// </summary>
    class Win32Apis {
        /// <summary>
        /// Static fields that start at zero; Win32Apis itself never reads or writes them.
        /// </summary>
        internal static IntPtr rootUserData = (IntPtr)0;
        internal static uint rootFilter = 0;
        internal static int pathMap = 0;
        internal static int uriHandle = 0;
        internal static int colorID = 0;
        internal static int generatorID = 0;
        internal static int sessionCount = 0;
        internal static int childKeywords = 0;
        internal static int childId = 0;
        internal static int rootCategory = 0;
        internal static int urlID = 0;
        internal static int messageHandle = 0;
        
        /// <summary>
        /// Calls GetSystemMetrics in user32.dll by exact name, returning the metric selected by
        /// index.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetSystemMetrics", ExactSpelling = true, CharSet = CharSet.Auto)]
        public static extern int GetSystemMetrics(int index);
        
        /// <summary>
        /// wasVerified is passed by reference so the native call can write back whether a check
        /// actually ran, alongside the returned result.
        /// </summary>
        [DllImport("mscoree.dll", EntryPoint = "StrongNameSignatureVerificationEx", CharSet = CharSet.Unicode)]
        internal static extern bool StrongNameSignatureVerificationEx(String filePath, bool forceVerification, ref bool wasVerified);
    }
    
    /// <summary>
    /// Interop declarations for the CLR meta host and strong name services.
    /// </summary>
    class ClrInterop {
        
        /// <summary>
        /// Returns an HRESULT and writes the requested interface pointer into instance.
        /// </summary>
        [DllImport("mscoree.dll", EntryPoint = "CLRCreateInstance")]
        static extern int CLRCreateInstance(ref Guid clsid, ref Guid riid, ref IntPtr instance);
        
        /// <summary>
        /// COM calls through an IUnknown-based interface go by vtable position, so declaration
        /// order decides which native slot each method reaches; GetInterface works only if the six
        /// methods before it stay in place.
        /// </summary>
        [ComImport,
        InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
        Guid("BD39D1D2-BA2F-486a-89B0-B4B0CB466891")]
        interface ICLRRuntimeInfo {
            [PreserveSig]
            int ResolveFunction();
            [PreserveSig]
            int ListRegistry();
            [PreserveSig]
            int ChangeDirectory();
            [PreserveSig]
            int HideDockingPane();
            [PreserveSig]
            int AllocateGroup();
            [PreserveSig]
            int JoinGroup();
            [PreserveSig]
            int GetInterface(ref Guid clsid, ref Guid riid, ref IntPtr instance);
            [PreserveSig]
            int ProcessAssembly();
            [PreserveSig]
            int ReduceMenu();
            [PreserveSig]
            int ViewNetwork();
            [PreserveSig]
            int BuildAssembly();
            [PreserveSig]
            int TestReference();
        }
        
        /// <summary>
        /// StrongNameSignatureVerificationEx must keep its place after the twenty preceding
        /// declarations so that it maps to the matching native slot; the flags are passed as bytes.
        /// </summary>
        [ComImport,
        InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
        Guid("9FD93CCF-3280-4391-B3A9-96E1CDE77C8D")]
        interface ICLRStrongName {
            [PreserveSig]
            int ResolveFunction();
            [PreserveSig]
            int ListRegistry();
            [PreserveSig]
            int ChangeDirectory();
            [PreserveSig]
            int HideDockingPane();
            [PreserveSig]
            int AllocateGroup();
            [PreserveSig]
            int JoinGroup();
            [PreserveSig]
            int AllocateSelection();
            [PreserveSig]
            int ProcessAssembly();
            [PreserveSig]
            int ReduceMenu();
            [PreserveSig]
            int ViewNetwork();
            [PreserveSig]
            int BuildAssembly();
            [PreserveSig]
            int TestReference();
            [PreserveSig]
            int RebuildStore();
            [PreserveSig]
            int Clear();
            [PreserveSig]
            int FormatSelection();
            [PreserveSig]
            int AttachConnection();
            [PreserveSig]
            int DisposeBookmark();
            [PreserveSig]
            int AttachTextFile();
            [PreserveSig]
            int FormatMenu();
            [PreserveSig]
            int InsertPlugin();
            [PreserveSig]
            int StrongNameSignatureVerificationEx(string filePath, byte forceVerification, ref byte wasVerified);
            [PreserveSig]
            int ExtractAspect();
            [PreserveSig]
            int ExitToolbox();
            [PreserveSig]
            int NavigateCommand();
            [PreserveSig]
            int CloneClient();
        }

        // GUIDs
        static Guid CLSID_CLRStrongName = new Guid(0xB79B0ACD, 0xF5CD, 0x409B, 0xB5, 0xA5, 0xA1, 0x62, 0x44, 0x61, 0x0B, 0x92);
        /// <summary>
        /// The three IID values match the Guid attributes on ICLRStrongName, ICLRMetaHost and
        /// ICLRRuntimeInfo, so the requested interface matches the interface it is cast to.
        /// </summary>
        static Guid IID_ICLRStrongName = new Guid(0x9FD93CCF, 0x3280, 0x4391, 0xB3, 0xA9, 0x96, 0xE1, 0xCD, 0xE7, 0x7C, 0x8D);
        static Guid CLSID_CLRMetaHost = new Guid(0x9280188d, 0xe8e, 0x4867, 0xb3, 0xc, 0x7f, 0xa8, 0x38, 0x84, 0xe8, 0xde);
        static Guid IID_CLRMetaHost = new Guid(0xD332DB9E, 0xB9B3, 0x4125, 0x82, 0x07, 0xA1, 0x48, 0x84, 0xF5, 0x32, 0x16);
        static Guid IID_CLRRuntimeInfo = new Guid(0xBD39D1D2, 0xBA2F, 0x486a, 0x89, 0xB0, 0xB4, 0xB0, 0xCB, 0x46, 0x68, 0x91);

        [ComImport,
        InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
        Guid("D332DB9E-B9B3-4125-8207-A14884F53216")]
        interface ICLRMetaHost {
            /// <summary>
            /// With PreserveSig, the HRESULT comes back as the int result, and the runtime pointer
            /// is returned raw as an IntPtr.
            /// </summary>
            [PreserveSig]
            int GetRuntime(
                [In, MarshalAs(UnmanagedType.LPWStr)] String version,
                [In] ref Guid riid,
                [Out, MarshalAs(UnmanagedType.IUnknown)] out IntPtr runtime);
            /// <summary>
            /// bufferLength is in/out: it gives the StringBuilder capacity on entry and receives
            /// the length the native call writes back.
            /// </summary>
            [PreserveSig]
            int GetVersionFromFile(
                [In, MarshalAs(UnmanagedType.LPWStr)] String filePath,
                [Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder buffer,
                [In, Out] ref uint bufferLength);
            [PreserveSig]
            int ChangeDirectory();
            [PreserveSig]
            int HideDockingPane();
            [PreserveSig]
            int AllocateGroup();
            [PreserveSig]
            int JoinGroup();
            [PreserveSig]
            int AllocateSelection();
        }
    }

    /// <summary>
    /// Derives from WaitHandle but holds no native handle; its constructor ignores every argument.
    /// </summary>
    class SemaphoreStub : WaitHandle {

        internal SemaphoreStub(int initialCount, int totalCount, string name) {
        }

        internal int Release() {
            // Both overloads return 0 whatever count is passed, with no other effect.
            return Release(1);
        }

        internal int Release(int count) {
            return 0;
        }
    }

    internal sealed class TimeoutHelper {
        /// <summary>
        /// Overwrites the caller's variable with a zero-length TimeSpan.
        /// </summary>
        internal static void Reset(ref TimeSpan timeout) {
            timeout = new TimeSpan();
        }
    }
    
    /// <summary>
    /// This and the other factories allocate arrays of the given size, leaving elements at their
    /// default values; a negative size throws OverflowException.
    /// </summary>
    internal sealed class JaggedIntArrayFactory {
        internal static int[][] Create(int size) {
            return new int[size][];
        }
    }

    internal sealed class BigIntegerArrayFactory {
        internal static BigInteger[] Create(int size) {
            return new BigInteger[size];
        }
    }
    
    /// <summary>
    /// Returns the runtime handle of CryptoLicense without creating an instance.
    /// </summary>
    internal sealed class CryptoLicenseTypeHandle {
        internal static RuntimeTypeHandle Get() {
            return typeof(CryptoLicense).TypeHandle;
        }
    }

    internal sealed class IntArrayFactory {
        internal static int[] Create(int size) {
            return new int[size];
        }
    }

    /// <summary>
    /// Used by Encrypt and Decrypt so that ArrayList.ToArray yields a byte[] rather than an
    /// object[].
    /// </summary>
    internal sealed class ByteTypeHandle {
        internal static RuntimeTypeHandle Get() {
            return typeof(byte).TypeHandle;
        }
    }

    internal sealed class CharArrayFactory {
        internal static char[] Create(int size) {
            return new char[size];
        }
    }

    internal sealed class JaggedByteArrayFactory {
        internal static byte[][] Create(int size) {
            return new byte[size][];
        }
    }

    internal sealed class ByteArrayFactory {
        internal static byte[] Create(int size) {
            return new byte[size];
        }
    }

    internal sealed class StringArrayFactory {
        internal static string[] Create(int size) {
            return new string[size];
        }
    }

    internal sealed class LongArrayFactory {
        internal static long[] Create(int size) {
            return new long[size];
        }
    }
    
    /// <summary>
    /// This class and the sealed classes after it each hold one static rootUserData field, which
    /// starts at null or its default value.
    /// </summary>
    internal sealed class ConnectionTable {

        internal static TimerWrapper rootUserData;
    }

    internal sealed class DirectorySerializer {

        internal static int[] rootUserData;
    }

    internal sealed class DiskScope {

        internal static Type rootUserData;
    }

    /// <summary>
    /// TimerWrapper.Stop copies this field into its timer slot after disposing the timer.
    /// </summary>
    internal sealed class DiskSet {

        internal static Timer rootUserData;
    }

    internal sealed class Domain {

        internal static MethodQueue rootUserData;
    }

    internal sealed class DriveHelper {

        internal static ManualResetEvent rootUserData;
    }

    internal sealed class EmulatorScope {

        internal static System.Reflection.MethodBase rootUserData;
    }

    internal sealed class GroupDictionary {

        internal static char[] rootUserData;
    }

    internal sealed class ImageSet {

        internal static StreamReader rootUserData;
    }

    internal sealed class MenuItemAttribute {

        internal static System.Reflection.Assembly rootUserData;
    }

    internal sealed class MenuItemLayout {

        internal static System.Reflection.AssemblyName rootUserData;
    }

    internal sealed class MenuSite {

        internal static UsageReportFeature rootUserData;
    }

    internal sealed class MethodService {

        internal static System.Net.WebResponse rootUserData;
    }

    internal sealed class StoreOptions {

        internal static SemaphoreStub rootUserData;
    }

    internal sealed class StubTree {

        internal static Exception rootUserData;
    }

    internal sealed class ToolbarDictionary {

        internal static StubFactory rootUserData;
    }

    internal sealed class ToolbarInfo {

        internal static BigInteger rootUserData;
    }

    internal sealed class TreeNodeTree {

        internal static object[] rootUserData;
    }

    internal sealed class VectorSettings {

        internal static System.Threading.Thread rootUserData;
    }

    internal sealed class VectorTree {

        internal static byte[] rootUserData;
    }

    internal sealed class ViewScope {

        internal static string rootUserData;
    }
    
        /// <summary>
        /// AssemblyProvider has three plain consecutive values, starting at zero.
        /// </summary>
        internal enum AssemblyProvider {
                rootUserData = 0,
                rootFilter = 1,
                pathMap = 2,
        };

        /// <summary>
        /// colorID = 6 is pathMap | uriHandle, not a bit of its own, so testing it with HasFlag is
        /// true only when both of those bits are set.
        /// </summary>
        [Flags] internal enum FileAttribute : uint {
                rootUserData = 0,
                rootFilter = 1,
                pathMap = 2,
                uriHandle = 4,
                colorID = 6,
                generatorID = 8,
                sessionCount = 0x10,
                childKeywords = 0x20,
                childId = 0x40,
                rootCategory = 0x80,
                urlID = 0x100,
                messageHandle = 0x200,
                rootLock = 0x400,
                fontHandle = 0x800,
                propStoreHeader = 0x1000,
                currentData = 0x2000,
                addressCount = 0x4000,
                firstGenerator = 0x8000,
                queryCount = 0x10000,
                parentCategory = 0x20000,
                fontSet = 0x40000,
                outputToken = 0x80000,
                nextData = 0x100000,
                firstOutput = 0x200000,
                variableID = 0x400000,
                fontList = 0x800000,
                propStoreMap = 0x1000000,
                variableInitialized = 0x2000000,
                syncObjectList = 0x4000000,
                pathCount = 0x8000000,
                containerID = 0x10000000,
                lockDisposed = 0x20000000,
                propStoreToken = 0x40000000,
                lastContainer = 0x80000000,
                /// <summary>
                /// Evaluates to 0x8000 | 0x800 | 0x400 | 0x200 = 0x8E00; currentPropStore then adds
                /// fontSet to give 0x48E00.
                /// </summary>
                lineInstance = firstGenerator | fontHandle | rootLock | messageHandle,
                currentPropStore = fontSet | lineInstance,
                /// <summary>
                /// Combines nine bits into 0x1202F140.
                /// </summary>
                nameHandle = containerID | variableInitialized | parentCategory | firstGenerator | addressCount | currentData | propStoreHeader | urlID | childId,
                /// <summary>
                /// Evaluates to 0x26400000; idInstance below is 0x2020100.
                /// </summary>
                nextTimer = lockDisposed | syncObjectList | variableInitialized | variableID,
                idInstance = variableInitialized | parentCategory | urlID,
        }

        /// <summary>
        /// Takes a raw context pointer and an int that reports whether the timer or the wait fired.
        /// </summary>
        internal delegate void WaitOrTimerDelegate(IntPtr lpParameter, int TimerOrWaitFired);

        /// <summary>
        /// ClientService starts at 2, so default(ClientService), which is 0, matches none of its
        /// named members.
        /// </summary>
        internal enum ClientService {
                rootUserData = 0x2, rootFilter = 0x4, pathMap = 0x8
        };

        internal enum PartitionSerializer {
                rootUserData = 0
        };

        /// <summary>
        /// PcitureCollection is not marked [Flags], although every value from rootFilter on is a
        /// distinct power of two.
        /// </summary>
        internal enum PcitureCollection {
                rootUserData = 0, rootFilter = 1, pathMap = 2, uriHandle = 0x04, colorID = 0x08,
                generatorID = 0x10, sessionCount = 0x20
        };

        [Flags] internal enum SelectionHelper {
                rootUserData = 0x0, rootFilter = 0x01, pathMap = 0x02, uriHandle = 0x04,
                colorID = 0x08, generatorID = 0x10, sessionCount = 0x20,
                childKeywords = 0x40,
                /// <summary>
                /// Includes every bit from 0x01 through 0x40, giving 0xFF.
                /// </summary>
                childId = rootUserData | rootFilter | pathMap | uriHandle | 
							colorID | generatorID | sessionCount | childKeywords
        }
        
        internal enum SymbolToken {
                rootUserData = 0,
                rootFilter = 1,
        };

        internal enum MenuItemResolver {
                rootUserData = 0,
                rootFilter = 1,
                pathMap = 2,
        };

}
