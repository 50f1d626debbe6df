using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Security.Permissions;

using Image = Cvb.Image;
using MinosLib = Evtetix.Cvb.MinosLib;

namespace Cvb {
  public static class Minos {

    /// <summary>
    /// This is the base for all MinosOBJ objects. This class is immutable.
    /// </summary>
    public abstract class MinosOBJ {
      internal IntPtr _handle;

      public MinosOBJ(int handle) { _handle = new IntPtr(handle); }
      public MinosOBJ(long handle) { _handle = new IntPtr(handle); }
      public MinosOBJ(IntPtr handle) { _handle = handle; }

      public MinosOBJ(MinosOBJ handle) { _handle = handle.ToIntPtr(); }

      public static implicit operator int(MinosOBJ obj) {
        return obj != null ? obj._handle.ToInt32() : 0;
      }

      public static implicit operator long(MinosOBJ obj) {
        return obj != null ? obj._handle.ToInt64() : 0;
      }

      public static implicit operator IntPtr(MinosOBJ obj) {
        return obj != null ? obj._handle : IntPtr.Zero;
      }

      public int ToInt32() { return _handle.ToInt32(); }
      public long ToInt64() { return _handle.ToInt64(); }
      public IntPtr ToIntPtr() { return _handle; }
      public override string ToString() { return _handle.ToString(); }
    }

		/// <summary>
		///This is the base for all multi training set objects. This class is immutable.
		/// </summary>
    public class MTS : MinosOBJ {
			public MTS(int handle) : base(handle) {}
      public MTS(long handle) : base(handle) {}
      public MTS(IntPtr handle) : base(handle) {}
			public MTS(MTS handle) : base(handle.ToIntPtr()) {}

			public static implicit operator MTS(int handle) { return new MTS(handle); }
      public static implicit operator MTS(long handle) { return new MTS(handle); }
      public static implicit operator MTS(IntPtr handle) { return new MTS(handle); }
    }

		/// <summary>
		///This is the base for all character learn files objects. This class is immutable.
		/// </summary>		
		public class CLF : MinosOBJ {
      public CLF(int handle) : base(handle) { }
      public CLF(long handle) : base(handle) { }
      public CLF(IntPtr handle) : base(handle) { }
			public CLF(CLF handle) : base(handle.ToIntPtr()) {}

			public static implicit operator CLF(int handle) { return new CLF(handle); }
      public static implicit operator CLF(long handle) { return new CLF(handle); }
      public static implicit operator CLF(IntPtr handle) { return new CLF(handle); }
    }

		/// <summary>
		///This is the base for all template images objects. This class is immutable.
		/// </summary>
    public class TPL : MinosOBJ {
      public TPL(int handle) : base(handle) { }
      public TPL(long handle) : base(handle) { }
      public TPL(IntPtr handle) : base(handle) { }
      public TPL(TPL handle) : base(handle.ToIntPtr()) { }
      public TPL(Image.IMG handle) : base(handle.ToIntPtr()) { }

      public static implicit operator TPL(int handle) { return new TPL(handle); }
      public static implicit operator TPL(long handle) { return new TPL(handle); }
      public static implicit operator TPL(IntPtr handle) { return new TPL(handle); }
      public static implicit operator TPL(Image.IMG handle) { return new TPL(handle); }

      public static implicit operator Image.IMG(TPL handle) { return new Image.IMG(handle.ToIntPtr()); }
    }

		/// <summary>
		///This is the base for all result objects. This class is immutable.
		/// </summary>
    public class RESULTS : MinosOBJ {
      public RESULTS(int handle) : base(handle) { }
      public RESULTS(long handle) : base(handle) { }
      public RESULTS(IntPtr handle) : base(handle) { }
			public RESULTS(RESULTS handle) : base(handle.ToIntPtr()) {}

			public static implicit operator RESULTS(int handle) { return new RESULTS(handle); }
      public static implicit operator RESULTS(long handle) { return new RESULTS(handle); }
      public static implicit operator RESULTS(IntPtr handle) { return new RESULTS(handle); }
    }

		/// <summary>
		///This is the base for all multi training set model objects. This class is immutable.
		/// </summary>
		public class MTSMODEL : MinosOBJ {
      public MTSMODEL(int handle) : base(handle) { }
      public MTSMODEL(long handle) : base(handle) { }
      public MTSMODEL(IntPtr handle) : base(handle) { }
			public MTSMODEL(MTSMODEL handle) : base(handle.ToIntPtr()) {}

			public static implicit operator MTSMODEL(int handle) { return new MTSMODEL(handle); }
      public static implicit operator MTSMODEL(long handle) { return new MTSMODEL(handle); }
      public static implicit operator MTSMODEL(IntPtr handle) { return new MTSMODEL(handle); }
    }

		/// <summary>
		///This is the base for all MTS image objects. This class is immutable.
		/// </summary>
    public class MTSIMAGE : MinosOBJ {
      public MTSIMAGE(int handle) : base(handle) { }
      public MTSIMAGE(long handle) : base(handle) { }
      public MTSIMAGE(IntPtr handle) : base(handle) { }
			public MTSIMAGE(MTSIMAGE handle) : base(handle.ToIntPtr()) {}

			public static implicit operator MTSIMAGE(int handle) { return new MTSIMAGE(handle); }
      public static implicit operator MTSIMAGE(long handle) { return new MTSIMAGE(handle); }
      public static implicit operator MTSIMAGE(IntPtr handle) { return new MTSIMAGE(handle); }
    }

		/// <summary>
		///This is the base for all MTS instances (character in mts image). This class is immutable.
		/// </summary>
    public class MTSINSTANCE : MinosOBJ {
      public MTSINSTANCE(int handle) : base(handle) { }
      public MTSINSTANCE(long handle) : base(handle) { }
      public MTSINSTANCE(IntPtr handle) : base(handle) { }
			public MTSINSTANCE(MTSINSTANCE handle) : base(handle.ToIntPtr()) {}

			public static implicit operator MTSINSTANCE(int handle) { return new MTSINSTANCE(handle); }
      public static implicit operator MTSINSTANCE(long handle) { return new MTSINSTANCE(handle); }
      public static implicit operator MTSINSTANCE(IntPtr handle) { return new MTSINSTANCE(handle); }
    }

    /// <summary>
    /// The type of the measuring method.
    /// </summary>
    public enum QualityMeasureMethod {
      /// <summary>
      /// Correlation value with no parameters (deltaX = 0, deltaY = 0, deltaColor = 0) 
      /// normalized to 0..100 (100 is perfect match of both images)
      /// </summary>
      Quality_Unnormalized = 0,
      /// <summary>
      /// Correlation value of current definition of CLF search space normalized to
      /// 0..100 (100 is perfect match of both images)
      /// </summary>
      Quality_ReturnCorrelation = 1
    }

    public delegate Boolean TFCallbackScan(IntPtr privateData, Int32 linesToDo);

    public delegate Boolean TFCheckProgress(IntPtr privateData, IntPtr currentImage, IntPtr currentModel, Int32 linesToDo);

		public delegate Boolean TFLearn(IntPtr privateData, IntPtr instance, Int32 total, Int32 correct, Int32 current);

		/// <summary>
		/// The learn configuration parameters.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct TLearnControlStructure {
      public Int32 Param1;
      public Int32 Param2;
      public Int32 Param3;
      public Int32 Param4;
      public Int32 Param5;
      public Int32 Param6;
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 92)]
      internal Int32[] Reserved;
      public IntPtr PrivateData;
      [MarshalAs(UnmanagedType.FunctionPtr)]
      public TFLearn ShowProgress;

			/// <summary>
			/// Creates a TLearnControlStructure with the default parameters.
			/// </summary>
			/// <returns>
			/// Returns a TLearnControlStructure with the default parameters.
			/// </returns>
			public static TLearnControlStructure GetDefault() {
        return new TLearnControlStructure { 
					Param1 = 6,
					Param2 = 1000,
					Param3 = 8,
					Param4 = 15,
					Param5 = 2,
					Param6 = 2
				};
      }
    }

	[StructLayout(LayoutKind.Sequential)]
    public struct TFilterDef {
      private IntPtr reserved;
      public Int32 cLLTT;
      public Int32 c0LTT;
      public Int32 c00TT;
      public Int32 c0RTT;
      public Int32 cRRTT;
      public Int32 cLL0T;
      public Int32 c0L0T;
      public Int32 c000T;
      public Int32 c0R0T;
      public Int32 cRR0T;
      public Int32 cLL00;
      public Int32 c0L00;
      public Int32 c0000;
      public Int32 c0R00;
      public Int32 cRR00;
      public Int32 cLL0B;
      public Int32 c0L0B;
      public Int32 c000B;
      public Int32 c0R0B;
      public Int32 cRR0B;
      public Int32 cLLBB;
      public Int32 c0LBB;
      public Int32 c00BB;
      public Int32 c0RBB;
      public Int32 cRRBB;
      public Int32 offset;
    }

    private static unsafe string MarshalStringRef_(IntPtr pString) {
      if(pString != IntPtr.Zero)
        return new String((char*)pString.ToPointer());
      return String.Empty;
    }
		#region Static inline helper methods
    public static bool IsCLF(CLF clf) {
      return MinosLib.IsCLF(clf);
    }

    public static bool IsOldCLF(CLF clf) {
      return MinosLib.IsOldCLF(clf);
    }

    public static bool IsResults(RESULTS results) {
      return MinosLib.IsResults(results);
    }

    public static bool IsMTS(MTS mts) {
      return MinosLib.IsMTS(mts);
    }

    public static bool IsMTSImage(MTSIMAGE mtsImage) {
      return MinosLib.IsMTSImage(mtsImage);
    }

    public static bool IsMTSModel(MTSMODEL mtsModel) {
      return MinosLib.IsMTSModel(mtsModel);
    }

    public static bool IsMTSInstance(MTSINSTANCE mtsInstance) {
      return MinosLib.IsMTSInstance(mtsInstance);
    }

    public static bool LoadCLFFile(string fileName, out CLF clf) {
      IntPtr ptr = IntPtr.Zero;
      Boolean result = MinosLib.LoadCLFFile(fileName, out ptr);
      clf = ptr;
      return result;
    }

    public static bool LoadCLFFile(string fileName, out SharedMinosClf clf) {
      IntPtr ptr = IntPtr.Zero;
      Boolean result = MinosLib.LoadCLFFile(fileName, out ptr);
      clf = result ? new SharedMinosClf(ptr, false) : null;
      return result;
    }

    public static bool WriteCLFFile(CLF clf, string fileName) {
      return MinosLib.WriteCLFFile(clf, fileName);
    }

    public static bool CLFToMemory(CLF clf, IntPtr memory, long capacity) {
      return MinosLib.CLFToMemory(clf, memory, new IntPtr(capacity));
    }

    public static bool MemoryToCLF(IntPtr memory, long capacity, out CLF clf) {
      IntPtr ptr = IntPtr.Zero;
      Boolean result = MinosLib.MemoryToCLF(memory, new IntPtr(capacity), out ptr);
      clf = ptr;
      return result;
    }

    public static bool MemoryToCLF(IntPtr memory, long capacity, out SharedMinosClf clf) {
      IntPtr ptr = IntPtr.Zero;
      Boolean result = MinosLib.MemoryToCLF(memory, new IntPtr(capacity), out ptr);
      clf = result ? new SharedMinosClf(ptr, false) : null;
      return result;
    }

    public static bool LoadMTSFile(string filename, out MTS mts) {
      IntPtr ptr = IntPtr.Zero;
      Boolean result = MinosLib.LoadMTSFile(filename, out ptr);
      mts = ptr;
      return result;
    }

    public static bool LoadMTSFile(string filename, out SharedMts mts) {
      IntPtr ptr = IntPtr.Zero;
      Boolean result = MinosLib.LoadMTSFile(filename, out ptr);
      mts = result ? new SharedMts(ptr, false) : null;
      return result;
    }

    public static bool WriteMTSFile(MTS mts, string filename) {
      return MinosLib.WriteMTSFile(mts, filename);
    }

    public static bool MTSToMemory(MTS mts, IntPtr memory, long capacity) {
      return MinosLib.MTSToMemory(mts, memory, new IntPtr(capacity));
    }

    public static bool MemoryToMTS(IntPtr memory, long capacity, out MTS mts) {
      IntPtr ptr = IntPtr.Zero;
      Boolean result = MinosLib.MemoryToMTS(memory, new IntPtr(capacity), out ptr);
      mts = ptr;
      return result;
    }

    public static bool MemoryToMTS(IntPtr memory, long capacity, out SharedMts mts) {
      IntPtr ptr = IntPtr.Zero;
      Boolean result = MinosLib.MemoryToMTS(memory, new IntPtr(capacity), out ptr);
      mts = result ? new SharedMts(ptr, false) : null;
      return result;
    }

    public static bool SearchResult(RESULTS results, Int32 index, out double quality, out double xPos, out double yPos, out double dX, out double dY, 
      out string name, out Int32 AID) {
      IntPtr pName;
      Boolean result = MinosLib.SearchResult(results, index, out quality, out xPos, out yPos, out dX, out dY, out pName, out AID);
      name = MarshalStringRef_(pName);
      return result;
    }

    public static Int32 SearchResultsCount(RESULTS results) {
      return MinosLib.SearchResultsCount(results);
    }

    public static bool SortResultsByName(RESULTS results) {
      return MinosLib.SortResultsByName(results);
    }

    public static bool SortResultsByQuality(RESULTS results) {
      return MinosLib.SortResultsByQuality(results);
    }

    public static bool SortResultsByPosition(RESULTS results, Double x, Double y) {
      return MinosLib.SortResultsByPosition(results, x, y);
    }

    public static bool TruncateResults(RESULTS results, Int32 number) {
      return MinosLib.TruncateResults(results, number);
    }

    public static long GetCLFSize(CLF clf) {
      return MinosLib.GetCLFSize(clf).ToInt64();
    }

    public static bool GetCLFExtent(CLF clf, out Int32 left, out Int32 top, out Int32 right, out Int32 bottom) {
      return MinosLib.GetCLFExtent(clf, out left, out top, out right, out bottom);
    }

    public static bool SetCLFTrigger(CLF clf, Int32 trigger) {
      return MinosLib.SetCLFTrigger(clf, trigger);
    }

    public static bool GetCLFTrigger(CLF clf, out Int32 trigger) {
      return MinosLib.GetCLFTrigger(clf, out trigger);
    }

    public static bool SetCLFThreshold(CLF clf, Double threshold) {
      return MinosLib.SetCLFThreshold(clf, threshold);
    }

    public static bool GetCLFThreshold(CLF clf, out Double threshold) {
      return MinosLib.GetCLFThreshold(clf, out threshold);
    }

    public static bool SetCLFQualityType(CLF clf, QualityMeasureMethod quality) {
      return MinosLib.SetCLFQualityType(clf, (Int32)quality);
    }
    public static bool GetCLFQualityType(CLF clf, out QualityMeasureMethod quality) {
      Int32 tmp = 0;
      Boolean result = MinosLib.GetCLFQualityType(clf, out tmp);
      quality = (QualityMeasureMethod)tmp;
      return result;
    }

    public static bool GetCLFLCS(CLF clf, out TLearnControlStructure lcs) {
      Int32[] intArr = new Int32[100];
      Boolean result = MinosLib.GetCLFLCS(clf, intArr);
      lcs.Param1 = intArr[0];
      lcs.Param2 = intArr[1];
      lcs.Param3 = intArr[2];
      lcs.Param4 = intArr[3];
      lcs.Param5 = intArr[4];
      lcs.Param6 = intArr[5];

      lcs.Reserved = new Int32[92];
      for(int i = 0; i < 92; ++i)
        lcs.Reserved[i] = intArr[6 + i];

      lcs.PrivateData = IntPtr.Zero;
      lcs.ShowProgress = null;
      return result;
    }

    public static bool SetCLFComment(CLF clf, string comment) {
      return MinosLib.SetCLFComment(clf, comment);
    }

    public static string CLFComment(CLF clf) {
      IntPtr ptr = MinosLib.CLFComment(clf);
      string res;
      unsafe {
        res = new String((char*)ptr);
      }
      return res;
    }

    public static string CLFMTSName(CLF clf) {
      IntPtr ptr = MinosLib.CLFMTSName(clf);
      string res;
      unsafe {
        res = new String((char*)ptr);
      }
      return res;
    }

    public static string CLFCreationDate(CLF clf) {
      IntPtr ptr = MinosLib.CLFCreationDate(clf);
      string res;
      unsafe {
        res = new String((char*)ptr);
      }
      return res;
    }

    public static Int32 NumCLFModels(CLF clf) {
      return MinosLib.NumCLFModels(clf);
    }

    public static bool SetMTSModified(MTS mts, bool isModified) {
      return MinosLib.SetMTSModified(mts, isModified);
    }

    public static bool GetMTSModified(MTS mts, out bool isModified) {
      return MinosLib.GetMTSModified(mts, out isModified);
    }

    public static Int32 NumMTSImages(MTS mts) {
      return MinosLib.NumMTSImages(mts);
    }

    public static Int32 NumMTSModels(MTS mts) {
      return MinosLib.NumMTSModels(mts);
    }

    public static Int32 NumMTSInstances(MTS mts) {
      return MinosLib.NumMTSInstances(mts);
    }

    public static Int32 NumMTSClasses(MTS mts) {
      return MinosLib.NumMTSClasses(mts);
    }

    public static MTSIMAGE GetMTSImage(MTS mts, Int32 index) {
      return MinosLib.MTSImage(mts, index);
    }

    public static MTSMODEL GetMTSModel(MTS mts, Int32 index) {
      return MinosLib.MTSModel(mts, index);
    }

    public static MTSINSTANCE GetMTSInstance(MTS mts, Int32 index) {
      return MinosLib.MTSInstance(mts, index);
    }

    public static bool GetMTSExtent(MTS mts, out Int32 left, out Int32 top, out Int32 right, out Int32 bottom) {
      return MinosLib.GetMTSExtent(mts, out left, out top, out right, out bottom);
    }

    public static bool GetMTSLastFeatureWnd(MTS mts, out Image.TArea area) {
      return MinosLib.GetMTSLastFeatureWnd(mts, out area);
    }

    public static bool SetMTSComment(MTS mts, string comment) {
      return MinosLib.SetMTSComment(mts, comment);
    }

    public static string MTSComment(MTS mts) {
      IntPtr ptr = MinosLib.MTSComment(mts);
      string res;
      unsafe {
        res = new String((char*)ptr);
      }
      return res;
    }

    public static bool SetMTSCorelParams(MTS mts, double expRadius, double corThresh) {
      return MinosLib.SetMTSCorelParams(mts, expRadius, corThresh);
    }

    public static bool GetMTSCorelParams(MTS mts, out double exRadius, out double corThresh) {
      return MinosLib.GetMTSCorelParams(mts, out exRadius, out corThresh);
    }

    public static bool SetMTSGlobalAdvance(MTS mts, bool ga, double gaX, double gaY) {
      return MinosLib.SetMTSGlobalAdvance(mts, ga, gaX, gaY);
    }

    public static bool GetMTSGlobalAdvance(MTS mts, out bool ga, out double gaX, out double gaY) {
      return MinosLib.GetMTSGlobalAdvance(mts, out ga, out gaX, out gaY);
    }

    public static long GetMTSSize(MTS mts) {
      return MinosLib.GetMTSSize(mts).ToInt64();
    }


    public static Int32 MTSImageIndex(MTSIMAGE mtsImage) {
      return MinosLib.MTSImageIndex(mtsImage);
    }

    public static MTS GetMTSFromImage(MTSIMAGE mtsImage) {
      return MinosLib.GetMTSFromImage(mtsImage);
    }

    public static SharedMts GetSharedMtsFromImage(MTSIMAGE mtsImage) {
      return new SharedMts(MinosLib.GetMTSFromImage(mtsImage));
    }

    public static Image.IMG GetImageFromImage(MTSIMAGE mtsImage) {
      return MinosLib.GetImageFromImage(mtsImage);
    }

    public static SharedImg GetSharedImageFromImage(MTSIMAGE mtsImage) {
      return new SharedImg(MinosLib.GetImageFromImage(mtsImage));
    }

    public static Int32 NumMTSImageInstances(MTSIMAGE mtsImage) {
      return MinosLib.NumMTSImageInstances(mtsImage);
    }

    public static MTSINSTANCE MTSImageInstance(MTSIMAGE mtsImage, Int32 index) {
      return MinosLib.MTSImageInstance(mtsImage, index);
    }

    public static Int32 MTSModelIndex(MTSMODEL mtsModel) {
      return MinosLib.MTSModelIndex(mtsModel);
    }

    public static MTS GetMTSFromModel(MTSMODEL mtsModel) {
      return MinosLib.GetMTSFromModel(mtsModel);
    }

    public static SharedMts GetSharedMtsFromModel(MTSMODEL mtsModel) {
      return new SharedMts(MinosLib.GetMTSFromModel(mtsModel));
    }

    public static Image.IMG GetImageFromModel(MTSMODEL mtsModel) {
      return MinosLib.GetImageFromModel(mtsModel);
    }

    public static SharedImg GetSharedImageFromModel(MTSMODEL mtsModel) {
      return new SharedImg(MinosLib.GetImageFromModel(mtsModel));
    }

    public static bool GetFeatureWindow(MTSMODEL mtsModel, out Image.TArea featureWindow) {
      return MinosLib.GetFeatureWindow(mtsModel, out featureWindow);
    }

    public static bool SetFeatureWindow(MTSMODEL mtsModel, Image.TArea featureWindow) {
      return MinosLib.SetFeatureWindow(mtsModel, featureWindow);
    }

    public static string GetModelName(MTSMODEL mtsModel) {
      IntPtr ptr = MinosLib.GetModelName(mtsModel);
      string res;
      unsafe {
        res = new String((char*)ptr);
      }
      return res;
    }

    public static bool SetModelName(MTSMODEL mtsModel, string name) {
      return MinosLib.SetModelName(mtsModel, name);
    }

    public static bool GetModelAdvance(MTSMODEL mtsModel, out Double x, out Double y) {
      return MinosLib.GetModelAdvance(mtsModel, out x, out y);
    }

    public static bool SetModelAdvance(MTSMODEL mtsModel, Double x, Double y) {
      return MinosLib.SetModelAdvance(mtsModel, x, y);
    }

    public static Int32 NumMTSModelInstances(MTSMODEL mtsModel) {
      return MinosLib.NumMTSModelInstances(mtsModel);
    }

    public static MTSINSTANCE MTSModelInstance(MTSMODEL mtsModel, Int32 index) {
      return MinosLib.MTSModelInstance(mtsModel, index);
    }

    public static Int32 InstanceIndex(MTSINSTANCE mtsInstance) {
      return MinosLib.InstanceIndex(mtsInstance);
    }

    public static MTS GetMTSFromInstance(MTSINSTANCE mtsInstance) {
      return MinosLib.GetMTSFromInstance(mtsInstance);
    }

    public static SharedMts GetSharedMtsFromInstance(MTSINSTANCE mtsInstance) {
      return new SharedMts(MinosLib.GetMTSFromInstance(mtsInstance));
    }

    public static MTSIMAGE GetImageFromInstance(MTSINSTANCE mtsInstance) {
      return MinosLib.GetImageFromInstance(mtsInstance);
    }

    public static MTSMODEL GetModelFromInstance(MTSINSTANCE mtsInstance) {
      return MinosLib.GetModelFromInstance(mtsInstance);
    }

    public static Double InstanceX(MTSINSTANCE mtsInstance) {
      return MinosLib.InstanceX(mtsInstance);
    }

    public static Double InstanceY(MTSINSTANCE mtsInstance) {
      return MinosLib.InstanceY(mtsInstance);
    }

    public static bool GetCLFModelData(CLF clf, Int32 index, out string name, out Int32 advanceX, out Int32 advanceY) {
      IntPtr pName;
      Boolean result = MinosLib.GetCLFModelData(clf, index, out pName, out advanceX, out advanceY);
      name = MarshalStringRef_(pName);
      return result;
    }

    public static bool SetCLFModelData(CLF clf, Int32 index, string name, Int32 advanceX, Int32 advanceY) {
      return MinosLib.SetCLFModelData(clf, index, name, advanceX, advanceY);
    }

    public static bool ShareClf(CLF clf) {
      return MinosLib.ShareClf(clf);
    }
    
    /// <summary>
    /// The shared count is only managed when the reference CLF objects is passed by reference, MinosLib.ShareClf() should be used instead
    /// </summary>
    [Obsolete("using ShareClf on a SharedMinosClf object is not allowed", true)]
    public static bool ShareClf(SharedMinosClf clf) {
      throw new InvalidOperationException();
    }

    /// <summary>
    /// The shared count is only managed when the reference CLF objects is passed by reference, MinosLib.ReleaseClf() should be used instead
    /// </summary>
    public static bool ReleaseClf(ref CLF clf) {
      IntPtr ptr = clf;
      Boolean result = MinosLib.ReleaseClf(ref ptr);
      clf = ptr;
      return result;
    }

    /// <summary>
    /// The shared count is only managed when the reference CLF objects is passed by reference, MinosLib.ReleaseClf() should be used instead
    /// </summary>
    [Obsolete("using ReleaseClf on a SharedMinosClf object is not allowed", true)]
    public static bool ReleaseClf(ref SharedMinosClf clf) {
      throw new InvalidOperationException();
    }

    public static bool ShareResults(RESULTS results) {
      return MinosLib.ShareResults(results);
    }

    /// <summary>
    /// The shared count is only managed when the reference RESULTS objects is passed by reference, MinosLib.ShareResults() should be used instead
    /// </summary>
    [Obsolete("using ShareResults on a SharedMinosResults object is not allowed", true)]
    public static bool ShareResults(SharedMinosResults results) {
      return MinosLib.ShareResults(results);
    }

    public static bool ReleaseResults(ref RESULTS results) {
      IntPtr ptr = results;
      Boolean result = MinosLib.ReleaseResults(ref ptr);
      results = ptr;
      return result;
    }

    /// <summary>
    /// The shared count is only managed when the reference RESULTS objects is passed by reference, MinosLib.ReleaseResults() should be used instead
    /// </summary>
    [Obsolete("using ReleaseResults on a SharedMinosResults object is not allowed", true)]
    public static bool ReleaseResults(ref SharedMinosResults results) {
      throw new InvalidOperationException();
    }

    public static bool ShareMts(MTS mts) {
      return MinosLib.ShareMts(mts);
    }

    /// <summary>
    /// The shared count is only managed when the reference MTS objects is passed by reference, MinosLib.ShareMts() should be used instead
    /// </summary>
    [Obsolete("using ShareMts on a SharedMts object is not allowed", true)]
    public static bool ShareMts(SharedMts mts) {
      throw new InvalidOperationException();
    }

    public static bool ReleaseMts(ref MTS mts) {
      IntPtr ptr = mts;
      Boolean result = MinosLib.ReleaseMts(ref ptr);
      mts = ptr;
      return result;
    }

    /// <summary>
    /// The shared count is only managed when the reference MTS objects is passed by reference, MinosLib.ReleaseMts() should be used instead
    /// </summary>
    [Obsolete("using ReleaseMts on a SharedMts object is not allowed", true)]
    public static bool ReleaseMts(ref SharedMts mts) {
      throw new InvalidOperationException();
    }

		#endregion

		/// <summary>
		/// Static helper class containing methods concerning the image correlation.
		/// </summary>
		public static class Correlation {
			/// <summary>
			/// Calculates the optimum correlation between an image and a template.
			/// </summary>
			/// <param name="image">
			/// The image for which the correlation should calculated.
			/// </param>
			/// <param name="template">
			/// The template containing the pattern.
			/// </param>
			/// <param name="imagePlaneIndex">
			/// The index of the image plane to use.
			/// </param>
			/// <param name="templatePlaneIndex">
			/// The index of the template plane to use.
			/// </param>
			/// <param name="density">
			/// The density describing how many points will be used for the calculating the correlation.
			/// </param>
			/// <param name="area">
			/// The TArea describing the search space in which the correlation is calculated.
			/// </param>
			/// <param name="subPixel">
			/// A flag that determines whether the result is converted to subpixel or not.
			/// </param>
			/// <param name="optCorrelation">
			/// The correlation of the optimum match.
			/// </param>
			/// <param name="x">
			/// The x position of the optimum in the image.
			/// </param>
			/// <param name="y">
			/// The y position of the optimum in the image.
			/// </param>
			/// <returns>
			/// Returns true if successful.
			/// </returns>
			public static bool OptCorrelation(Image.IMG image, TPL template, Int32 imagePlaneIndex, Int32 templatePlaneIndex,
																				Int32 density, Image.TArea area, Boolean subPixel, out double optCorrelation, out double x, out double y) {
				return MinosLib.OptCorrelation(image, template, imagePlaneIndex, templatePlaneIndex, density, area, subPixel, out optCorrelation, out x, out y);
			}

			/// <summary>
			/// This method calculates one or more best correlations of the template in the image.
			/// </summary>
			/// <param name="image">
			/// The image for which the correlation values are calculated.
			/// </param>
			/// <param name="template">
			/// The template containing the pattern.
			/// </param>
			/// <param name="imagePlaneIndex">
			/// The index of the image plane to use.
			/// </param>
			/// <param name="templatePlaneIndex">
			/// The index of the template plane to use.
			/// </param>
			/// <param name="density">
			/// The density describing how many points will be used for the calculating the correlation.
			/// </param>
			/// <param name="area">
			/// The TArea describing the search space in which the correlation is calculated.
			/// </param>
			/// <param name="threshold">
			/// The value that must be exceeded for a correlation to be added to the result set.
			/// </param>
			/// <param name="radius">
			/// The minimum distance between two hits in the result set.
			/// </param>
			/// <param name="maxSearch">
			/// The maximal size of the result set.
			/// </param>
			/// <param name="progress">
			/// A pointer to a callback function that is called after each line has been calculated.
			/// </param>
			/// <param name="pProgress">
			/// A pointer that will be handed over to the progress callback function.
			/// </param>
			/// <param name="results">
			/// A RESULTS object containing the result set.
			/// </param>
			/// <returns>
			/// Returns true if successful.
			/// </returns>
			public static bool OptCorrelations(Image.IMG image, TPL template, Int32 imagePlaneIndex, Int32 templatePlaneIndex, Int32 density,
																				 Image.TArea area, Double threshold, Int32 radius, Int32 maxSearch, TFCallbackScan progress, IntPtr pProgress, out RESULTS results) {
				IntPtr ptr = IntPtr.Zero;
				Boolean result = MinosLib.OptCorrelations(image, template, imagePlaneIndex, templatePlaneIndex, density, area, threshold, radius, maxSearch, progress, pProgress, out ptr);
				results = ptr;
				return result;
			}

			/// <summary>
			/// This method calculates one or more best correlations of the template in the image.
			/// </summary>
			/// <param name="image">
			/// The image for which the correlation values are calculated.
			/// </param>
			/// <param name="template">
			/// The template containing the pattern.
			/// </param>
			/// <param name="imagePlaneIndex">
			/// The index of the image plane to use.
			/// </param>
			/// <param name="templatePlaneIndex">
			/// The index of the template plane to use.
			/// </param>
			/// <param name="density">
			/// The density describing how many points will be used for the calculating the correlation.
			/// </param>
			/// <param name="area">
			/// The TArea describing the search space in which the correlation is calculated.
			/// </param>
			/// <param name="threshold">
			/// The value that must be exceeded for a correlation to be added to the result set.
			/// </param>
			/// <param name="radius">
			/// The minimum distance between two hits in the result set.
			/// </param>
			/// <param name="maxSearch">
			/// The maximal size of the result set.
			/// </param>
			/// <param name="progress">
			/// A pointer to a callback function that is called after each line has been calculated.
			/// </param>
			/// <param name="pProgress">
			/// A pointer that will be handed over to the progress callback function.
			/// </param>
			/// <param name="results">
			/// A SharedMinosResults object containing the result set.
			/// </param>
			/// <returns>
			/// Returns true if successful.
			/// </returns>
			public static bool OptCorrelations(Image.IMG image, TPL template, Int32 imagePlaneIndex, Int32 templatePlaneIndex, Int32 density,
																				 Image.TArea area, Double threshold, Int32 radius, Int32 maxSearch, TFCallbackScan progress, IntPtr pProgress, out SharedMinosResults results) {
				IntPtr ptr = IntPtr.Zero;
				Boolean result = MinosLib.OptCorrelations(image, template, imagePlaneIndex, templatePlaneIndex, density, area, threshold, radius, maxSearch, progress, pProgress, out ptr);
				results = result ? new SharedMinosResults(ptr, false) : null;
				return result;
			}
		}

		/// <summary>
		/// Static helper class containing methods that filter images.
		/// </summary>
		public static class Filter {
      /// <summary>
      /// Applies a laplace filter to the given image.
      /// </summary>
      /// <param name="inputImage">
      /// The input image to apply the filter to.
      /// </param>
      /// <returns>
      /// True if successful otherwise false.
      /// </returns>
      public static bool Laplace(Image.IMG inputImage, out Image.IMG outputImage) {
        IntPtr ptr = IntPtr.Zero;
        Boolean result = MinosLib.FilterLaplace(inputImage, out ptr);
        outputImage = ptr;
        return result;
      }

      /// <summary>
      /// Applies a laplace filter to the given image.
      /// </summary>
      /// <param name="inputImage">
      /// The input image to apply the filter to.
      /// </param>
      /// <returns>
      /// True if successful otherwise false.
      /// </returns>
      public static bool Laplace(Image.IMG inputImage, out SharedImg outputImage) {
        IntPtr ptr = IntPtr.Zero;
        Boolean result = MinosLib.FilterLaplace(inputImage, out ptr);
        outputImage = result ? new SharedImg(ptr, false) : null;
        return result;
      }

      /// <summary>
      /// Applies a sharpen filter to the given image.
      /// </summary>
      /// <param name="inputImage">
      /// The input image to apply the filter to.
      /// </param>
      /// <returns>
      /// True if successful otherwise false.
      /// </returns>
      public static bool Sharpen(Image.IMG inputImage, out Image.IMG outputImage) {
        IntPtr ptr = IntPtr.Zero;
        Boolean result = MinosLib.FilterSharpen(inputImage, out ptr);
        outputImage = ptr;
        return result;
      }

      /// <summary>
      /// Applies a sharpen filter to the given image.
      /// </summary>
      /// <param name="inputImage">
      /// The input image to apply the filter to.
      /// </param>
      /// <returns>
      /// True if successful otherwise false.
      /// </returns>
      public static bool Sharpen(Image.IMG inputImage, out SharedImg outputImage) {
        IntPtr ptr = IntPtr.Zero;
        Boolean result = MinosLib.FilterSharpen(inputImage, out ptr);
        outputImage = result ? new SharedImg(ptr, false) : null;
        return result;
      }

      /// <summary>
      /// Applies a low 2x2 filter to the given image.
      /// </summary>
      /// <param name="inputImage">
      /// The input image to apply the filter to.
      /// </param>
      /// <returns>
      /// True if successful otherwise false.
      /// </returns>
      public static bool Low2x2(Image.IMG inputImage, out Image.IMG outputImage) {
        IntPtr ptr = IntPtr.Zero;
        Boolean result = MinosLib.FilterLow2x2(inputImage, out ptr);
        outputImage = ptr;
        return result;
      }

      /// <summary>
      /// Applies a low 2x2 filter to the given image.
      /// </summary>
      /// <param name="inputImage">
      /// The input image to apply the filter to.
      /// </param>
      /// <returns>
      /// True if successful otherwise false.
      /// </returns>
      public static bool Low2x2(Image.IMG inputImage, out SharedImg outputImage) {
        IntPtr ptr = IntPtr.Zero;
        Boolean result = MinosLib.FilterLow2x2(inputImage, out ptr);
        outputImage = result ? new SharedImg(ptr, false) : null;
        return result;
      }

      /// <summary>
      /// Applies a low 3x3 filter to the given image.
      /// </summary>
      /// <param name="inputImage">
      /// The input image to apply the filter to.
      /// </param>
      /// <returns>
      /// True if successful otherwise false.
      /// </returns>
      public static bool Low3x3(Image.IMG inputImage, out Image.IMG outputImage) {
        IntPtr ptr = IntPtr.Zero;
        Boolean result = MinosLib.FilterLow3x3(inputImage, out ptr);
        outputImage = ptr;
        return result;
      }

      /// <summary>
      /// Applies a low 3x3 filter to the given image.
      /// </summary>
      /// <param name="inputImage">
      /// The input image to apply the filter to.
      /// </param>
      /// <returns>
      /// True if successful otherwise false.
      /// </returns>
      public static bool Low3x3(Image.IMG inputImage, out SharedImg outputImage) {
        IntPtr ptr = IntPtr.Zero;
        Boolean result = MinosLib.FilterLow3x3(inputImage, out ptr);
        outputImage = result ? new SharedImg(ptr, false) : null;
        return result;
      }

      /// <summary>
      /// Applies a low 5x5 filter to the given image.
      /// </summary>
      /// <param name="inputImage">
      /// The input image to apply the filter to.
      /// </param>
      /// <returns>
      /// True if successful otherwise false.
      /// </returns>
      public static bool Low5x5(Image.IMG inputImage, out Image.IMG outputImage) {
        IntPtr ptr = IntPtr.Zero;
        Boolean result = MinosLib.FilterLow5x5(inputImage, out ptr);
        outputImage = ptr;
        return result;
      }

      /// <summary>
      /// Applies a low 5x5 filter to the given image.
      /// </summary>
      /// <param name="inputImage">
      /// The input image to apply the filter to.
      /// </param>
      /// <returns>
      /// True if successful otherwise false.
      /// </returns>
      public static bool Low5x5(Image.IMG inputImage, out SharedImg outputImage) {
        IntPtr ptr = IntPtr.Zero;
        Boolean result = MinosLib.FilterLow5x5(inputImage, out ptr);
        outputImage = result ? new SharedImg(ptr, false) : null;
        return result;
      }

      /// <summary>
      /// Applies a dilate filter to the given image.
      /// </summary>
      /// <param name="inputImage">
      /// The input image to apply the filter to.
      /// </param>
      /// <returns>
      /// True if successful otherwise false.
      /// </returns>
      public static bool Dilate(Image.IMG inputImage, out Image.IMG outputImage) {
        IntPtr ptr = IntPtr.Zero;
        Boolean result = MinosLib.FilterDilate(inputImage, out ptr);
        outputImage = ptr;
        return result;
      }

      /// <summary>
      /// Applies a dilate filter to the given image.
      /// </summary>
      /// <param name="inputImage">
      /// The input image to apply the filter to.
      /// </param>
      /// <returns>
      /// True if successful otherwise false.
      /// </returns>
      public static bool Dilate(Image.IMG inputImage, out SharedImg outputImage) {
        IntPtr ptr = IntPtr.Zero;
        Boolean result = MinosLib.FilterDilate(inputImage, out ptr);
        outputImage = result ? new SharedImg(ptr, false) : null;
        return result;
      }

      /// <summary>
      /// Applies an erode filter to the given image.
      /// </summary>
      /// <param name="inputImage">
      /// The input image to apply the filter to.
      /// </param>
      /// <returns>
      /// True if successful otherwise false.
      /// </returns>
      public static bool Erode(Image.IMG inputImage, out Image.IMG outputImage) {
        IntPtr ptr = IntPtr.Zero;
        Boolean result = MinosLib.FilterErode(inputImage, out ptr);
        outputImage = ptr;
        return result;
      }

      /// <summary>
      /// Applies an erode filter to the given image.
      /// </summary>
      /// <param name="inputImage">
      /// The input image to apply the filter to.
      /// </param>
      /// <returns>
      /// True if successful otherwise false.
      /// </returns>
      public static bool Erode(Image.IMG inputImage, out SharedImg outputImage) {
        IntPtr ptr = IntPtr.Zero;
        Boolean result = MinosLib.FilterErode(inputImage, out ptr);
        outputImage = result ? new SharedImg(ptr, false) : null;
        return result;
      }

      /// <summary>
      /// Applies an edge 2x2 filter to the given image.
      /// </summary>
      /// <param name="inputImage">
      /// The input image to apply the filter to.
      /// </param>
      /// <returns>
      /// True if successful otherwise false.
      /// </returns>
      public static bool Edge2x2(Image.IMG inputImage, out Image.IMG outputImage) {
        IntPtr ptr = IntPtr.Zero;
        Boolean result = MinosLib.FilterEdge2x2(inputImage, out ptr);
        outputImage = ptr;
        return result;
      }

      /// <summary>
      /// Applies an edge 2x2 filter to the given image.
      /// </summary>
      /// <param name="inputImage">
      /// The input image to apply the filter to.
      /// </param>
      /// <returns>
      /// True if successful otherwise false.
      /// </returns>
      public static bool Edge2x2(Image.IMG inputImage, out SharedImg outputImage) {
        IntPtr ptr = IntPtr.Zero;
        Boolean result = MinosLib.FilterEdge2x2(inputImage, out ptr);
        outputImage = result ? new SharedImg(ptr, false) : null;
        return result;
      }

      /// <summary>
      /// Applies an edge 3x3 filter to the given image.
      /// </summary>
      /// <param name="inputImage">
      /// The input image to apply the filter to.
      /// </param>
      /// <returns>
      /// True if successful otherwise false.
      /// </returns>
      public static bool Edge3x3(Image.IMG inputImage, out Image.IMG outputImage) {
        IntPtr ptr = IntPtr.Zero;
        Boolean result = MinosLib.FilterEdge3x3(inputImage, out ptr);
        outputImage = ptr;
        return result;
      }

      /// <summary>
      /// Applies an edge 3x3 filter to the given image.
      /// </summary>
      /// <param name="inputImage">
      /// The input image to apply the filter to.
      /// </param>
      /// <returns>
      /// True if successful otherwise false.
      /// </returns>
      public static bool Edge3x3(Image.IMG inputImage, out SharedImg outputImage) {
        IntPtr ptr = IntPtr.Zero;
        Boolean result = MinosLib.FilterEdge3x3(inputImage, out ptr);
        outputImage = result ? new SharedImg(ptr, false) : null;
        return result;
      }

      /// <summary>
      /// Applies a pyramid 3x3 filter to the given image.
      /// </summary>
      /// <param name="inputImage">
      /// The input image to apply the filter to.
      /// </param>
      /// <returns>
      /// True if successful otherwise false.
      /// </returns>
      public static bool Pyramid3x3(Image.IMG inputImage, out Image.IMG outputImage) {
        IntPtr ptr = IntPtr.Zero;
        Boolean result = MinosLib.FilterPyramid3x3(inputImage, out ptr);
        outputImage = ptr;
        return result;
      }

      /// <summary>
      /// Applies a pyramid 3x3 filter to the given image.
      /// </summary>
      /// <param name="inputImage">
      /// The input image to apply the filter to.
      /// </param>
      /// <returns>
      /// True if successful otherwise false.
      /// </returns>
      public static bool Pyramid3x3(Image.IMG inputImage, out SharedImg outputImage) {
        IntPtr ptr = IntPtr.Zero;
        Boolean result = MinosLib.FilterPyramid3x3(inputImage, out ptr);
        outputImage = result ? new SharedImg(ptr, false) : null;
        return result;
      }

      /// <summary>
      /// Applies a pyramid 4x4 filter to the given image.
      /// </summary>
      /// <param name="inputImage">
      /// The input image to apply the filter to.
      /// </param>
      /// <returns>
      /// True if successful otherwise false.
      /// </returns>
      public static bool Pyramid4x4(Image.IMG inputImage, out Image.IMG outputImage) {
        IntPtr ptr = IntPtr.Zero;
        Boolean result = MinosLib.FilterPyramid4x4(inputImage, out ptr);
        outputImage = ptr;
        return result;
      }

      /// <summary>
      /// Applies a pyramid 4x4 filter to the given image.
      /// </summary>
      /// <param name="inputImage">
      /// The input image to apply the filter to.
      /// </param>
      /// <returns>
      /// True if successful otherwise false.
      /// </returns>
      public static bool Pyramid4x4(Image.IMG inputImage, out SharedImg outputImage) {
        IntPtr ptr = IntPtr.Zero;
        Boolean result = MinosLib.FilterPyramid4x4(inputImage, out ptr);
        outputImage = result ? new SharedImg(ptr, false) : null;
        return result;
      }

      /// <summary>
      /// Applies a pyramid 5x5 filter to the given image.
      /// </summary>
      /// <param name="inputImage">
      /// The input image to apply the filter to.
      /// </param>
      /// <returns>
      /// True if successful otherwise false.
      /// </returns>
      public static bool Pyramid5x5(Image.IMG inputImage, out Image.IMG outputImage) {
        IntPtr ptr = IntPtr.Zero;
        Boolean result = MinosLib.FilterPyramid5x5(inputImage, out ptr);
        outputImage = ptr;
        return result;
      }

      /// <summary>
      /// Applies a pyramid 5x5 filter to the given image.
      /// </summary>
      /// <param name="inputImage">
      /// The input image to apply the filter to.
      /// </param>
      /// <returns>
      /// True if successful otherwise false.
      /// </returns>
      public static bool Pyramid5x5(Image.IMG inputImage, out SharedImg outputImage) {
        IntPtr ptr = IntPtr.Zero;
        Boolean result = MinosLib.FilterPyramid5x5(inputImage, out ptr);
        outputImage = result ? new SharedImg(ptr, false) : null;
        return result;
      }

      /// <summary>
      /// Applies a butter worth filter to the given image.
      /// </summary>
      /// <param name="inputImage">
      /// The input image to apply the filter to.
      /// </param>
      /// <param name="highPass">
      /// If true calculate a high pass filter if false a low pass filter.
      /// </param>
      /// <param name="gain">
      /// The gain factor.
      /// </param>
      /// <param name="addOffset">
      /// The value, which will be added.
      /// </param>
      /// <param name="order">
      /// The order of the filter.
      /// </param>
      /// <param name="range">
      /// The range factor.
      /// </param>
      /// <returns>
      /// True if successful otherwise false.
      /// </returns>
      public static bool ButterWorth(Image.IMG inputImage, bool highPass, double gain, Int32 addOffset, Int32 order, double range, out Image.IMG outputImage) {
        IntPtr ptr = IntPtr.Zero;
        Boolean result = MinosLib.ButterWorth(inputImage, highPass ? (Int16)1 : (Int16)0, gain, addOffset, order, range, out ptr);
        outputImage = ptr;
        return result;
      }

      /// <summary>
      /// Applies a butter worth filter to the given image.
      /// </summary>
      /// <param name="inputImage">
      /// The input image to apply the filter to.
      /// </param>
      /// <param name="highPass">
      /// If true calculate a high pass filter if false a low pass filter.
      /// </param>
      /// <param name="gain">
      /// The gain factor.
      /// </param>
      /// <param name="addOffset">
      /// The value, which will be added.
      /// </param>
      /// <param name="order">
      /// The order of the filter.
      /// </param>
      /// <param name="range">
      /// The range factor.
      /// </param>
      /// <returns>
      /// True if successful otherwise false.
      /// </returns>
      public static bool ButterWorth(Image.IMG inputImage, bool highPass, double gain, Int32 addOffset, Int32 order, double range, out SharedImg outputImage) {
        IntPtr ptr = IntPtr.Zero;
        Boolean result = MinosLib.ButterWorth(inputImage, highPass ? (Int16)1 : (Int16)0, gain, addOffset, order, range, out ptr);
        outputImage = result ? new SharedImg(ptr, false) : null;
        return result;
      }

      /// <summary>
      /// Applies a user defined 2x2 filter on the given image.
      /// </summary>
      /// <param name="inputImage">
      /// The image operate on.
      /// </param>
      /// <param name="filterDef">
      /// A TFilteDef containing the user defined filter.
      /// </param>
      /// <returns>
      /// True if successful otherwise false.
      /// </returns>
      public static bool User2x2(Image.IMG inputImage, [In, Out]ref TFilterDef filterDef, out Image.IMG outputImage) {
        IntPtr ptr = IntPtr.Zero;
        Boolean result = MinosLib.FilterUser2x2(inputImage, ref filterDef, out ptr);
        outputImage = ptr;
        return result;
      }

      /// <summary>
      /// Applies a user defined 2x2 filter on the given image.
      /// </summary>
      /// <param name="inputImage">
      /// The image operate on.
      /// </param>
      /// <param name="filterDef">
      /// A TFilteDef containing the user defined filter.
      /// </param>
      /// <returns>
      /// True if successful otherwise false.
      /// </returns>
      public static bool User2x2(Image.IMG inputImage, [In, Out]ref TFilterDef filterDef, out SharedImg outputImage) {
        IntPtr ptr = IntPtr.Zero;
        Boolean result = MinosLib.FilterUser2x2(inputImage, ref filterDef, out ptr);
        outputImage = result ? new SharedImg(ptr, false) : null;
        return result;
      }

      /// <summary>
      /// Applies a user defined 3x3 filter on the given image.
      /// </summary>
      /// <param name="inputImage">
      /// The image operate on.
      /// </param>
      /// <param name="filterDef">
      /// A TFilteDef containing the user defined filter.
      /// </param>
      /// <returns>
      /// True if successful otherwise false.
      /// </returns>
      public static bool User3x3(Image.IMG inputImage, [In, Out]ref TFilterDef filterDef, out Image.IMG outputImage) {
        IntPtr ptr = IntPtr.Zero;
        Boolean result = MinosLib.FilterUser3x3(inputImage, ref filterDef, out ptr);
        outputImage = ptr;
        return result;
      }

      /// <summary>
      /// Applies a user defined 3x3 filter on the given image.
      /// </summary>
      /// <param name="inputImage">
      /// The image operate on.
      /// </param>
      /// <param name="filterDef">
      /// A TFilteDef containing the user defined filter.
      /// </param>
      /// <returns>
      /// True if successful otherwise false.
      /// </returns>
      public static bool User3x3(Image.IMG inputImage, [In, Out]ref TFilterDef filterDef, out SharedImg outputImage) {
        IntPtr ptr = IntPtr.Zero;
        Boolean result = MinosLib.FilterUser3x3(inputImage, ref filterDef, out ptr);
        outputImage = result ? new SharedImg(ptr, false) : null;
        return result;
      }

      /// <summary>
      /// Applies a user defined 5x5 filter on the given image.
      /// </summary>
      /// <param name="inputImage">
      /// The image operate on.
      /// </param>
      /// <param name="filterDef">
      /// A TFilteDef containing the user defined filter.
      /// </param>
      /// <returns>
      /// True if successful otherwise false.
      /// </returns>
      public static bool User5x5(Image.IMG inputImage, [In, Out]ref TFilterDef filterDef, out Image.IMG outputImage) {
        IntPtr ptr = IntPtr.Zero;
        Boolean result = MinosLib.FilterUser5x5(inputImage, ref filterDef, out ptr);
        outputImage = ptr;
        return result;
      }

      /// <summary>
      /// Applies a user defined 5x5 filter on the given image.
      /// </summary>
      /// <param name="inputImage">
      /// The image operate on.
      /// </param>
      /// <param name="filterDef">
      /// A TFilteDef containing the user defined filter.
      /// </param>
      /// <returns>
      /// True if successful otherwise false.
      /// </returns>
      public static bool User5x5(Image.IMG inputImage, [In, Out]ref TFilterDef filterDef, out SharedImg outputImage) {
        IntPtr ptr = IntPtr.Zero;
        Boolean result = MinosLib.FilterUser5x5(inputImage, ref filterDef, out ptr);
        outputImage = result ? new SharedImg(ptr, false) : null;
        return result;
      }


		}

		/// <summary>
		/// Static helper class containing methods that search for a pattern in a image.
		/// </summary>
		public static class Search {
			/// <summary>
			/// Find the pattern described by a character in an image, corresponding with the best match.
			/// </summary>
			/// <param name="clf">
			/// A CLF containing the patterns.
			/// </param>
			/// <param name="image">
			/// The IMG where the pattern is searched.
			/// </param>
			/// <param name="index">
			/// The index of the model in the CLF to search in the image.
			/// </param>
			/// <param name="density">
			/// Determines hows many pixels a processed during the correlation.
			/// </param>
			/// <param name="area">
			/// Defines the search area as a TArea structure within the image.
			/// </param>
			/// <param name="quality">
			/// [Output] The quality of the match.
			/// </param>
			/// <param name="xPos">
			/// [Output] The 'x' coordinate of the match.
			/// </param>
			/// <param name="yPos">
			/// [Output] The 'y' coordinate of the match.
			/// </param>
			/// <param name="dX">
			/// [Output] The delta 'x' coordinate of the match.
			/// </param>
			/// <param name="dY">
			/// [Output] The delta 'y' coordinate of the match.
			/// </param>
			/// <param name="name">
			/// [Output] The name associated with the match.
			/// </param>
			/// <returns>
			/// True if the pattern was found otherwise false.
			/// </returns>
			public static bool SearchOptimum(CLF clf, Image.IMG image, Int32 index, Int32 density, Image.TArea area, out Double quality, out Double xPos, out Double yPos, out Double dX, out Double dY, out String name) {
				IntPtr pName;
				Boolean result = MinosLib.SearchOptimum(clf, image, index, density, area, out quality, out xPos, out yPos, out dX, out dY, out pName);
				name = MarshalStringRef_(pName);
				return result;
			}

			/// <summary>
			/// Find the pattern described by a character in an image, corresponding with the best match.
			/// </summary>
			/// <param name="clf">
			/// A CLF containing the patterns.
			/// </param>
			/// <param name="image">
			/// The IMG where the pattern is searched.
			/// </param>
			/// <param name="index">
			/// The index of the model in the CLF to search in the image.
			/// </param>
			/// <param name="density">
			/// Determines hows many pixels a processed during the correlation.
			/// </param>
			/// <param name="area">
			/// Defines the search area as a TArea structure within the image.
			/// </param>
			/// <param name="quality">
			/// [Output] The quality of the match.
			/// </param>
			/// <param name="xPos">
			/// [Output] The 'x' coordinate of the match.
			/// </param>
			/// <param name="yPos">
			/// [Output] The 'y' coordinate of the match.
			/// </param>
			/// <param name="dX">
			/// [Output] The delta 'x' coordinate of the match.
			/// </param>
			/// <param name="dY">
			/// [Output] The delta 'y' coordinate of the match.
			/// </param>
			/// <param name="name">
			/// [Output] The name associated with the match.
			/// </param>
			/// <returns>
			/// True if the pattern was found otherwise false.
			/// </returns>		
			public static bool SubpixelOptimum(CLF clf, Image.IMG image, Int32 index, Int32 density, Image.TArea area, out Double quality, out Double xPos, out Double yPos, out Double dX, out Double dY, out String name) {
				IntPtr pName;
				Boolean result = MinosLib.SubpixelOptimum(clf, image, index, density, area, out quality, out xPos, out yPos, out dX, out dY, out pName);
				name = MarshalStringRef_(pName);
				return result;
			}

			/// <summary>
			/// Find the pattern described by a character in an image, corresponding with the first match above the CLF thresholdLevel
			/// </summary>
			/// <param name="clf">
			/// A CLF containing the patterns.
			/// </param>
			/// <param name="image">
			/// The IMG where the pattern is searched.
			/// </param>
			/// <param name="index">
			/// The index of the model in the CLF to search in the image.
			/// </param>
			/// <param name="density">
			/// Determines hows many pixels a processed during the correlation.
			/// </param>
			/// <param name="area">
			/// Defines the search area as a TArea structure within the image.
			/// </param>
			/// <param name="quality">
			/// [Output] The quality of the match.
			/// </param>
			/// <param name="xPos">
			/// [Output] The 'x' coordinate of the match.
			/// </param>
			/// <param name="yPos">
			/// [Output] The 'y' coordinate of the match.
			/// </param>
			/// <param name="dX">
			/// [Output] The delta 'x' coordinate of the match.
			/// </param>
			/// <param name="dY">
			/// [Output] The delta 'y' coordinate of the match.
			/// </param>
			/// <param name="name">
			/// [Output] The name associated with the match.
			/// </param>
			/// <returns>
			/// True if the pattern was found otherwise false.
			/// </returns>		
			public static bool SearchFirst(CLF clf, Image.IMG image, Int32 index, Int32 density, Image.TArea area, out Double quality, out Double xPos, out Double yPos, out Double dX, out Double dY, out String name) {
				IntPtr pName;
				Boolean result = MinosLib.SearchFirst(clf, image, index, density, area, out quality, out xPos, out yPos, out dX, out dY, out pName);
				name = MarshalStringRef_(pName);
				return result;
			}

			/// <summary>
			/// Find the pattern described by a character in an image, corresponding with the first match above the CLF thresholdLevel
			/// </summary>
			/// <param name="clf">
			/// A CLF containing the patterns.
			/// </param>
			/// <param name="image">
			/// The IMG where the pattern is searched.
			/// </param>
			/// <param name="index">
			/// The index of the model in the CLF to search in the image.
			/// </param>
			/// <param name="density">
			/// Determines hows many pixels a processed during the correlation.
			/// </param>
			/// <param name="area">
			/// Defines the search area as a TArea structure within the image.
			/// </param>
			/// <param name="radius">
			/// The minimum distance between two hits in the result set.
			/// </param>
			/// <param name="maxSearch">
			/// The maximal size of the result set.
			/// </param>
			/// <param name="results">
			/// A RESULTS object containing the result.
			/// </param>
			/// <returns>
			/// True if the pattern was found otherwise false.
			/// </returns>
			public static bool SearchAll(CLF clf, Image.IMG image, Int32 index, Int32 density, Image.TArea area, Int32 radius, Int32 maxSearch, out RESULTS results) {
				IntPtr ptr = IntPtr.Zero;
				Boolean result = MinosLib.SearchAll(clf, image, index, density, area, radius, maxSearch, out ptr);
				results = ptr;
				return result;
			}

			/// <summary>
			/// Find the pattern described by a character in an image, corresponding with the first match above the CLF thresholdLevel
			/// </summary>
			/// <param name="clf">
			/// A CLF containing the patterns.
			/// </param>
			/// <param name="image">
			/// The IMG where the pattern is searched.
			/// </param>
			/// <param name="index">
			/// The index of the model in the CLF to search in the image.
			/// </param>
			/// <param name="density">
			/// Determines hows many pixels a processed during the correlation.
			/// </param>
			/// <param name="area">
			/// Defines the search area as a TArea structure within the image.
			/// </param>
			/// <param name="radius">
			/// The minimum distance between two hits in the result set.
			/// </param>
			/// <param name="maxSearch">
			/// The maximal size of the result set.
			/// </param>
			/// <param name="results">
			/// A SharedMinosResults object containing the result.
			/// </param>
			/// <returns>
			/// True if the pattern was found otherwise false.
			/// </returns>
			public static bool SearchAll(CLF clf, Image.IMG image, Int32 index, Int32 density, Image.TArea area, Int32 radius, Int32 maxSearch, out SharedMinosResults results) {
				IntPtr ptr = IntPtr.Zero;
				Boolean result = MinosLib.SearchAll(clf, image, index, density, area, radius, maxSearch, out ptr);
				results = result ? new SharedMinosResults(ptr, false) : null;
				return result;
			}

			/// <summary>
			/// Find the next character in an image, corresponding with the best match.
			/// <remarks>
			/// The best match means the character that fits best into the current state of the state graph.<br/>
			/// If the quality of the match is below the threshold level or the next character in the state graph
			/// can't be found the state graph is reseted.
			/// </remarks>
			/// </summary>
			/// <param name="clf">
			/// A CLF containing the patterns.
			/// </param>
			/// <param name="image">
			/// The IMG where the character is searched.
			/// </param>
			/// <param name="index">
			/// The index of the model in the CLF to search in the image.
			/// </param>
			/// <param name="density">
			/// Determines hows many pixels a processed during the correlation.
			/// </param>
			/// <param name="area">
			/// Defines the search area as a TArea structure within the image.
			/// </param>
			/// <param name="translatedArea">
			/// If bit 0 set area contains relative x and y coordinates, so that Text := '1234' and Area of the character '1'
			/// is x = 10/y = 10/width = 10/height = 10 the character '2' has to be x = 20/y = 10/width = 10/height = 10.
			/// </param>
			/// <param name="maxSearch">
			/// The maximal number of instances in the token.
			/// </param>
			/// <param name="quality">
			/// [Output] The quality of the match.
			/// </param>
			/// <param name="xPos">
			/// [Output] The 'x' coordinate of the match.
			/// </param>
			/// <param name="yPos">
			/// [Output] The 'y' coordinate of the match.
			/// </param>
			/// <param name="dX">
			/// [Output] The delta 'x' coordinate of the match.
			/// </param>
			/// <param name="dY">
			/// [Output] The delta 'y' coordinate of the match.
			/// </param>
			/// <param name="name">
			/// [Output] The name associated with the match.
			/// </param>
			/// <param name="charCount">
			/// [Output] The number of chars searched so far.
			/// </param>
			/// <param name="token">
			/// [Output] The found chars
			/// </param>
			/// <returns>
			/// True if the next pattern was found otherwise false.
			/// </returns>
			public static bool ReadToken(CLF clf, Image.IMG image, Int32 index, Int32 density, Image.TArea area, Image.TArea translatedArea, Int32 maxSearch, out Double quality, out Double xPos, out Double yPos, out Double dX, out Double dY, out String name, out Int32 charCount, out String token) {
				IntPtr ptr;
				StringBuilder sb = new StringBuilder(maxSearch + 1);
				Boolean result = MinosLib.ReadToken(clf, image, index, density, area, translatedArea, maxSearch, out quality, out xPos, out yPos, out dX, out dY, out ptr, out charCount, sb);
				name = MarshalStringRef_(ptr);
				token = sb.ToString();
				return result;
			}

			/// <summary>
			/// Find the pattern described by a character in an image, corresponding with the first match above the CLF thresholdLevel
			/// </summary>
			/// <param name="clf">
			/// A CLF containing the patterns.
			/// </param>
			/// <param name="image">
			/// The IMG where the pattern is searched.
			/// </param>
			/// <param name="index">
			/// The index of the model in the CLF to search in the image.
			/// </param>
			/// <param name="density">
			/// Determines hows many pixels a processed during the correlation.
			/// </param>
			/// <param name="area">
			/// Defines the search area as a TArea structure within the image.
			/// </param>
			/// <param name="translatedArea">
			/// If bit 0 set area contains relative x and y coordinates, so that Text := '1234' and Area of the character '1'
			/// is x = 10/y = 10/width = 10/height = 10 the character '2' has to be x = 20/y = 10/width = 10/height = 10.
			/// </param>
			/// <param name="maxSearch">
			/// The maximal number of instances in the token.
			/// </param>
			/// <param name="quality">
			/// [Output] The quality of the match.
			/// </param>
			/// <param name="xPos">
			/// [Output] The 'x' coordinate of the match.
			/// </param>
			/// <param name="yPos">
			/// [Output] The 'y' coordinate of the match.
			/// </param>
			/// <param name="dX">
			/// [Output] The delta 'x' coordinate of the match.
			/// </param>
			/// <param name="dY">
			/// [Output] The delta 'y' coordinate of the match.
			/// </param>
			/// <param name="name">
			/// [Output] The name associated with the match.
			/// </param>
			/// <param name="charCount">
			/// [Output] The number of chars searched so far.
			/// </param>
			/// <param name="token">
			/// [Output] The found chars
			/// </param>
			/// <returns>
			/// True if the pattern was found otherwise false.
			/// </returns>
			public static bool ReadTokenFirst(CLF clf, Image.IMG image, Int32 index, Int32 density, Image.TArea area, Image.TArea translatedArea, Int32 maxSearch, out Double quality, out Double xPos, out Double yPos, out Double dX, out Double dY, out String name, out Int32 charCount, out String token) {
				IntPtr ptr;
				StringBuilder sb = new StringBuilder(maxSearch + 1);
				Boolean result = MinosLib.ReadTokenFirst(clf, image, index, density, area, translatedArea, maxSearch, out quality, out xPos, out yPos, out dX, out dY, out ptr, out charCount, sb);
				name = MarshalStringRef_(ptr);
				token = sb.ToString();
				return result;
			}

      /// <summary>
      /// Find the pattern described by a character in an image, corresponding with the best match.<br/>
      /// Result structure may contain more than one hit sorted by quality for each character in token.
      /// </summary>
      /// <param name="clf">
      /// A CLF containing the patterns.
      /// </param>
      /// <param name="image">
      /// The IMG where the pattern is searched.
      /// </param>
      /// <param name="index">
      /// The index of the model in the CLF to search in the image.
      /// </param>
      /// <param name="density">
      /// Determines hows many pixels a processed during the correlation.
      /// </param>
      /// <param name="area">
      /// Defines the search area as a TArea structure within the image.
      /// </param>
      /// <param name="translatedArea">
      /// If bit 0 set area contains relative x and y coordinates, so that Text := '1234' and Area of the character '1'
      /// is x = 10/y = 10/width = 10/height = 10 the character '2' has to be x = 20/y = 10/width = 10/height = 10.
      /// </param>
      /// <param name="maxSearch">
      /// The maximal number of instances in the token.
      /// </param>
      /// <param name="results">
      /// [Output] A RESULTS object containing the result.
      /// </param>
      /// <returns>
      /// True if the next pattern was found otherwise false.
      /// </returns>
      public static bool ReadVerifyToken(CLF clf, Image.IMG image, Int32 index, Int32 density, Image.TArea area,
																			Image.TArea translatedArea, Int32 maxSearch, out RESULTS results) {
				IntPtr ptr = IntPtr.Zero;
				Boolean result = MinosLib.ReadVerifyToken(clf, image, index, density, area, translatedArea, maxSearch, out ptr);
				results = ptr;
				return result;
			}

      /// <summary>
      /// Find the pattern described by a character in an image, corresponding with the best match.<br/>
      /// Result structure may contain more than one hit sorted by quality for each character in token.
      /// </summary>
      /// <param name="clf">
      /// A CLF containing the patterns.
      /// </param>
      /// <param name="image">
      /// The IMG where the pattern is searched.
      /// </param>
      /// <param name="index">
      /// The index of the model in the CLF to search in the image.
      /// </param>
      /// <param name="density">
      /// Determines hows many pixels a processed during the correlation.
      /// </param>
      /// <param name="area">
      /// Defines the search area as a TArea structure within the image.
      /// </param>
      /// <param name="translatedArea">
      /// If bit 0 set area contains relative x and y coordinates, so that Text := '1234' and Area of the character '1'
      /// is x = 10/y = 10/width = 10/height = 10 the character '2' has to be x = 20/y = 10/width = 10/height = 10.
      /// </param>
      /// <param name="maxSearch">
      /// The maximal number of instances in the token.
      /// </param>
      /// <param name="results">
      /// [Output] A SharedMinosResults object containing the result.
      /// </param>
      /// <returns>
      /// True if the next pattern was found otherwise false.
      /// </returns>
      public static bool ReadVerifyToken(CLF clf, Image.IMG image, Int32 index, Int32 density, Image.TArea area,
																			Image.TArea translatedArea, Int32 maxSearch, out SharedMinosResults results) {
				IntPtr ptr = IntPtr.Zero;
				Boolean result = MinosLib.ReadVerifyToken(clf, image, index, density, area, translatedArea, maxSearch, out ptr);
				results = result ? new SharedMinosResults(ptr, false) : null;
				return result;
			}

      /// <summary>
      /// Find the pattern described by a character in an image, corresponding to charlist.<br/>
      /// Result structure may contain more than one hit sorted by quality for each character in charlist.
      /// </summary>
      /// <param name="clf">
      /// A CLF containing the patterns.
      /// </param>
      /// <param name="image">
      /// The IMG where the pattern is searched.
      /// </param>
      /// <param name="index">
      /// The index of the model in the CLF to search in the image.
      /// </param>
      /// <param name="density">
      /// Determines hows many pixels a processed during the correlation.
      /// </param>
      /// <param name="area">
      /// Defines the search area as a TArea structure within the image.
      /// </param>
      /// <param name="translatedArea">
      /// If bit 0 set area contains relative x and y coordinates, so that Text := '1234' and Area of the character '1'
      /// is x = 10/y = 10/width = 10/height = 10 the character '2' has to be x = 20/y = 10/width = 10/height = 10.
      /// </param>
      /// <param name="maxSearch">
      /// The maximal number of instances in the token.
      /// </param>
      /// <param name="results">
      /// [Output] A RESULTS object containing the result.
      /// </param>
      /// <returns>
      /// True if the next pattern was found otherwise false.
      /// </returns>
      public static bool ReadCharacterList(CLF clf, Image.IMG image, Int32 index, Int32 density, Image.TArea area,
																				Image.TArea translatedArea, Int32 maxSearch, out RESULTS results) {
				IntPtr ptr = IntPtr.Zero;
				Boolean result = MinosLib.ReadCharacterList(clf, image, index, density, area, translatedArea, maxSearch, out ptr);
				results = ptr;
				return result;
			}

      /// <summary>
      /// Find the pattern described by a character in an image, corresponding to charlist.<br/>
      /// Result structure may contain more than one hit sorted by quality for each character in charlist.
      /// </summary>
      /// <param name="clf">
      /// A CLF containing the patterns.
      /// </param>
      /// <param name="image">
      /// The IMG where the pattern is searched.
      /// </param>
      /// <param name="index">
      /// The index of the model in the CLF to search in the image.
      /// </param>
      /// <param name="density">
      /// Determines hows many pixels a processed during the correlation.
      /// </param>
      /// <param name="area">
      /// Defines the search area as a TArea structure within the image.
      /// </param>
      /// <param name="translatedArea">
      /// If bit 0 set area contains relative x and y coordinates, so that Text := '1234' and Area of the character '1'
      /// is x = 10/y = 10/width = 10/height = 10 the character '2' has to be x = 20/y = 10/width = 10/height = 10.
      /// </param>
      /// <param name="maxSearch">
      /// The maximal number of instances in the token.
      /// </param>
      /// <param name="results">
      /// [Output] A SharedMinosResults object containing the result.
      /// </param>
      /// <returns>
      /// True if the next pattern was found otherwise false.
      /// </returns>
      public static bool ReadCharacterList(CLF clf, Image.IMG image, Int32 index, Int32 density, Image.TArea area,
																				Image.TArea translatedArea, Int32 maxSearch, out SharedMinosResults results) {
				IntPtr ptr = IntPtr.Zero;
				Boolean result = MinosLib.ReadCharacterList(clf, image, index, density, area, translatedArea, maxSearch, out ptr);
				results = result ? new SharedMinosResults(ptr, false) : null;
				return result;
			}
		}

		/// <summary>
		/// Static helper class containing methods that teach new patterns.
		/// </summary>
		public static class Teach {
			/// <summary>
			/// Creates and defines a new MTS structure as an environment to store images and their definitions.
			/// </summary>
			/// <param name="expRadius">
			/// Determines the area in which calculated correlation values are taken to
			/// learn the pattern.
			/// </param>
			/// <param name="corThresh">
			/// Correlation threshold for the pattern to learn for an image. When creating or
			/// modifying an MTS this value an be used to determine whether an image is
			/// added to the MTS or not.
			/// </param>
			/// <returns>
			/// If successfull, a handle is returned referencing the created MTS structure.
			/// </returns>
			public static MTS CreateMTS(double expRadius, double corThresh) {
				return MinosLib.CreateMTS(expRadius, corThresh);
			}

			public static SharedMts CreateSharedMts(double expRadius, double corThresh) {
				return new SharedMts(CreateMTS(expRadius, corThresh), false);
			}

			/// <summary>
			/// Inserts an image to an MTS and transforms the image to internal coordinates.
			/// </summary>
			/// <param name="mts">
			/// MTS where the image should be inserted.
			/// </param>
			/// <param name="image">
			/// Image that should be inserted into the MTS.
			/// </param>
			/// <returns>
			/// If successfull, a handle is returned referencing the added image in the MTS.
			/// </returns>
			public static MTSIMAGE NewMTSImage(MTS mts, Image.IMG image) {
				return MinosLib.NewMTSImage(mts, image);
			}

      /// <summary>
      /// Inserts an IMG into a MTS at position index.
      /// </summary>
      /// <param name="mts">
      /// The MTS to insert to.
      /// </param>
      /// <param name="image">
      /// The image to insert.
      /// </param>
      /// <param name="index">
      /// The position in the MTS where to insert the image.
      /// </param>
      /// <returns>
      /// Returns a MTSIMAGE instance(image handle) if successful otherwise zero.
      /// </returns>
      public static MTSIMAGE NewMTSImageIndex(MTS mts, Image.IMG image, Int32 index) {
				return MinosLib.NewMTSImageIndex(mts, image, index);
			}

			/// <summary>
			/// Transforms the all definitions (extent, instances, modelwindow, featurewindow) of an image with a tranformation matrix.
			/// </summary>
			/// <param name="mtsImage">
			/// The MTS image that should be transformed.
			/// </param>
			/// <param name="matrix">
			/// The transformation matrix with that the image should be transformed.
			/// </param>
			/// <returns>
			/// True if successfull otherwise false.
			/// </returns>
			public static bool TransformMTSImage(MTSIMAGE mtsImage, Image.TMatrix matrix) {
				return MinosLib.TransformMTSImage(mtsImage, matrix);
			}

			/// <summary>
			/// Removes the MTS image object and all assiciated objects (such as its models and instances) from the MTS structure.
			/// </summary>
			/// <param name="mtsImage">
			/// The MTS image that should be removed.
			/// </param>
			/// <returns>
			/// True if successfull otherwise false.
			/// </returns>
			public static bool RemoveMTSImage(MTSIMAGE mtsImage) {
				return MinosLib.RemoveMTSImage(mtsImage);
			}

			/// <summary>
			/// Creates a new model structure with the given data.
			/// </summary>
			/// <param name="mtsImage">
			/// The MTS image that should be assiciated with the model.
			/// </param>
			/// <param name="name">
			/// The name for the model.
			/// </param>
			/// <param name="x">
			/// X-coordinate of the model in the model image.
			/// </param>
			/// <param name="y">
			/// Y-coordinate of the model in the model image.
			/// </param>
			/// <param name="area">
			/// The area to learn in.
			/// </param>
			/// <returns>
			/// If successfull, a handle is returned referencing the new model in the MTS structure.
			/// </returns>
			public static MTSMODEL NewMTSModel(MTSIMAGE mtsImage, String name, Double x, Double y, Image.TArea area) {
				return MinosLib.NewMTSModel(mtsImage, name, x, y, area);
			}

			/// <summary>
			/// Removes the given model from the MTS structure and all assiciated objects (such as other instances).
			/// </summary>
			/// <param name="mtsModel">
			/// The MTS model that should be removed.
			/// </param>
			/// <returns>
			/// True if successfull otherwise false.
			/// </returns>
			public static bool RemoveMTSModel(MTSMODEL mtsModel) {
				return MinosLib.RemoveMTSModel(mtsModel);
			}

			/// <summary>
			/// Translates the MTS model area to the actual position of its origin.
			/// As the model area has the correct offset to the origin on start,
			/// this function needs only to be used when the origin has been moved.
			/// </summary>
			/// <param name="mtsModel">
			/// The MTS model that should be translated.
			/// </param>
			/// <returns>
			/// True if successfull otherwise false.
			/// </returns>
			public static bool TranslateModelOrigin(MTSMODEL mtsModel) {
				return MinosLib.TranslateModelOrigin(mtsModel);
			}

			/// <summary>
			/// Adds a new instance structure with the given data to an image.
			/// </summary>
			/// <param name="image">
			/// The MTS image to insert an instance.
			/// </param>
			/// <param name="name">
			/// The name for the instance.
			/// </param>
			/// <param name="askForce">
			/// A bool value to determine if a question for a forced instance should be asked (always forced).
			/// </param>
			/// <param name="x">
			/// X-coordinate of the model in the model image.
			/// </param>
			/// <param name="y">
			/// Y-coordinate of the model in the model image.
			/// </param>
			/// <param name="instance">
			/// [Output] A MTSINSTANCE instance(instance handle) if successful otherwise 0.
			/// </param>
			/// <returns>
			/// True if successfull otherwise false.
			/// </returns>
			public static bool NewMTSInstance(MTSIMAGE image, String name, bool askForce, ref double x, ref double y, out MTSINSTANCE instance) {
				IntPtr ptr = IntPtr.Zero;
				Boolean result = MinosLib.NewMTSInstance(image, name, askForce, ref x, ref y, out ptr);
				instance = ptr;
				return result;
			}

			/// <summary>
			/// Removes the given instance from the image(s) in the MTS structure.
			/// </summary>
			/// <param name="mtsInstance">
			/// The instance that should be removed.
			/// </param>
			/// <returns>
			/// True if successfull otherwise false.
			/// </returns>
			public static bool RemoveMTSInstance(MTSINSTANCE mtsInstance) {
				return MinosLib.RemoveMTSInstance(mtsInstance);
			}

			/// <summary>
			/// Converts an instance to an IMG image object (is being allocated automatically).
			/// </summary>
			/// <param name="mtsInstance">
			/// The instance to create an image from.
			/// </param>
			/// <returns>
			/// The function returns a pointer referencing the result image structure which needs to be freed via Image.FreeImageStruct when no longer needed or 0 in case of an error.
			///</returns>
			public static Image.IMG CreateImageFromInstance(MTSINSTANCE mtsInstance) {
				return MinosLib.CreateImageFromInstance(mtsInstance);
			}

			public static SharedImg CreateSharedImageFromInstance(MTSINSTANCE mtsInstance) {
				return new SharedImg(MinosLib.CreateImageFromInstance(mtsInstance), false);
			}


			public static bool MTSConsistencyCheck(MTS mts, double threshold, Int32 density, TFCheckProgress progress, IntPtr pPrivate, out RESULTS results) {
				IntPtr ptr = IntPtr.Zero;
				Boolean result = MinosLib.MTSConsistencyCheck(mts, threshold, density, progress, pPrivate, out ptr);
				results = ptr;
				return result;
			}

			public static bool MTSConsistencyCheck(MTS mts, double threshold, Int32 density, TFCheckProgress progress, IntPtr pPrivate, out SharedMinosResults results) {
				IntPtr ptr = IntPtr.Zero;
				Boolean result = MinosLib.MTSConsistencyCheck(mts, threshold, density, progress, pPrivate, out ptr);
				results = result ? new SharedMinosResults(ptr, false) : null;
				return result;
			}

			public static bool MTSImageCheck(MTSIMAGE mtsImage, double threshold, Int32 density, TFCheckProgress progress, IntPtr pPrivate, out RESULTS results) {
				IntPtr ptr = IntPtr.Zero;
				Boolean result = MinosLib.MTSImageCheck(mtsImage, threshold, density, progress, pPrivate, out ptr);
				results = ptr;
				return result;
			}

			public static bool MTSImageCheck(MTSIMAGE mtsImage, double threshold, Int32 density, TFCheckProgress progress, IntPtr pPrivate, out SharedMinosResults results) {
				IntPtr ptr = IntPtr.Zero;
				Boolean result = MinosLib.MTSImageCheck(mtsImage, threshold, density, progress, pPrivate, out ptr);
				results = result ? new SharedMinosResults(ptr, false) : null;
				return result;
			}

			public static bool MTSModelCheck(MTSMODEL mtsModel, double threshold, Int32 density, TFCheckProgress progress, IntPtr pPrivate, out RESULTS results) {
				IntPtr ptr = IntPtr.Zero;
				Boolean result = MinosLib.MTSModelCheck(mtsModel, threshold, density, progress, pPrivate, out ptr);
				results = ptr;
				return result;
			}

			public static bool MTSModelCheck(MTSMODEL mtsModel, double threshold, Int32 density, TFCheckProgress progress, IntPtr pPrivate, out SharedMinosResults results) {
				IntPtr ptr = IntPtr.Zero;
				Boolean result = MinosLib.MTSModelCheck(mtsModel, threshold, density, progress, pPrivate, out ptr);
				results = result ? new SharedMinosResults(ptr, false) : null;
				return result;
			}


			public static bool MTSModelImageCheck(MTSMODEL mtsModel, MTSIMAGE mtsImage, double threshold, Int32 density, TFCheckProgress progress, IntPtr pPrivate, out RESULTS results) {
				IntPtr ptr = IntPtr.Zero;
				Boolean result = MinosLib.MTSModelImageCheck(mtsModel, mtsImage, threshold, density, progress, pPrivate, out ptr);
				results = ptr;
				return result;
			}

			public static bool MTSModelImageCheck(MTSMODEL mtsModel, MTSIMAGE mtsImage, double threshold, Int32 density, TFCheckProgress progress, IntPtr pPrivate, out SharedMinosResults results) {
				IntPtr ptr = IntPtr.Zero;
				Boolean result = MinosLib.MTSModelImageCheck(mtsModel, mtsImage, threshold, density, progress, pPrivate, out ptr);
				results = result ? new SharedMinosResults(ptr, false) : null;
				return result;
			}

			/// <summary>
			/// Learns an MTS structure and generates a CLF allocation structure.
			/// </summary>
			/// <param name="mts">
			/// Replaces all MTS structures inserted into the CLF structure, the MTS structure fills.
			/// </param>
			/// <param name="mtsName">
			/// String identifying the MTS structure's name when loaded from a file.
			/// </param>
			/// <param name="lcs">
			/// Contains learning parameters.
			/// </param>
			/// <param name="clf">
			/// [Output] A CLF instance(MTSIMAGE handle) if successful otherwise 0.
			/// </param>
			/// <returns>
			/// True if successfull otherwise false.
			/// </returns>
      [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1")]
			public static bool LearnCLFFromMTS(MTS mts, string mtsName, TLearnControlStructure lcs, out CLF clf) {
				IntPtr ptr = IntPtr.Zero;
				Boolean result = MinosLib.LearnCLFFromMTS(mts, mtsName, lcs, out ptr);
				clf = ptr;
				return result;
			}

      /// <summary>
      /// Learns an MTS structure and generates a CLF allocation structure.
      /// </summary>
      /// <param name="mts">
      /// Replaces all MTS structures inserted into the CLF structure, the MTS structure fills.
      /// </param>
      /// <param name="mtsName">
      /// String identifying the MTS structure's name when loaded from a file.
      /// </param>
      /// <param name="lcs">
      /// Contains learning parameters.
      /// </param>
      /// <param name="clf">
      /// [Output] A SharedMinosClf object containing the clf if successful otherwise 0.
      /// </param>
      /// <returns>
      /// True if successfull otherwise false.
      /// </returns>
      [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1")]
      public static bool LearnCLFFromMTS(MTS mts, string mtsName, TLearnControlStructure lcs, out SharedMinosClf clf) {
				IntPtr ptr = IntPtr.Zero;
				Boolean result = MinosLib.LearnCLFFromMTS(mts, mtsName, lcs, out ptr);
				if(result && ptr != IntPtr.Zero)
					MinosLib.SetCLFQualityType(ptr, (Int32)QualityMeasureMethod.Quality_ReturnCorrelation);
				if(result)
					clf = new SharedMinosClf(ptr, false);
				else
					clf = null;
				return result;
			}

			/// <summary>
			/// Set the search space in a CLF
			/// </summary>
			/// <param name="inputCLF">
			/// Reference to inputCLF.
			/// </param>
			/// <param name="dX">
			/// The delta-X coordinate to set in the CLF.
			/// </param>
			/// <param name="dY">
			/// The delta-Y coordinate to set in the CLF.
			/// </param>
			/// <param name="outputCLF">
			/// [Output] A CLF instance(MTSIMAGE handle) if successful otherwise 0.
			/// </param>
			/// <returns>
			/// True if successfull otherwise false.
			/// </returns>
			[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
			public static bool CLFSetGlobalAdvance(CLF inputCLF, Int32 dX, Int32 dY, out CLF outputCLF) {
				IntPtr ptr = IntPtr.Zero;
				Boolean result = MinosLib.CLFSetGlobalAdvance(inputCLF, dX, dY, out ptr);
        if(result && ptr != IntPtr.Zero)
          MinosLib.SetCLFQualityType(ptr, (Int32)QualityMeasureMethod.Quality_ReturnCorrelation);
				outputCLF = ptr;
				return result;
			}

      /// <summary>
      /// Set the search space in a CLF
      /// </summary>
      /// <param name="inputCLF">
      /// Reference to inputCLF.
      /// </param>
      /// <param name="dX">
      /// The delta-X coordinate to set in the CLF.
      /// </param>
      /// <param name="dY">
      /// The delta-Y coordinate to set in the CLF.
      /// </param>
      /// <param name="outputCLF">
      /// [Output] A SharedMinosClf object containing the CLF if successful otherwise 0.
      /// </param>
      /// <returns>
      /// True if successfull otherwise false.
      /// </returns>
      [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
      public static bool CLFSetGlobalAdvance(CLF inputCLF, Int32 dX, Int32 dY, out SharedMinosClf outputCLF) {
				IntPtr ptr = IntPtr.Zero;
				Boolean result = MinosLib.CLFSetGlobalAdvance(inputCLF, dX, dY, out ptr);
				if(result)
					outputCLF = new SharedMinosClf(ptr, false);
				else
					outputCLF = null;
				return result;
			}

			/// <summary>
			/// Takes the input CLF filestructure and scales the referenced images by the given factors.
			/// </summary>
			/// <param name="inputCLF">
			/// Reference to inputCLF.
			/// </param>
			/// <param name="matrix">
			/// The Transform Matrix.
			/// </param>
			/// <param name="outputCLF">
			/// [Output] A CLF instance(MTSIMAGE handle) if successful otherwise 0.
			/// </param>
			/// <returns>
			/// True if successfull otherwise false.
			/// </returns>
			[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
			public static bool CLFTransform(CLF inputCLF, Image.TMatrix matrix, out CLF outputCLF) {
				IntPtr ptr = IntPtr.Zero;
				Boolean result = MinosLib.CLFTransform(inputCLF, matrix, out ptr);
				outputCLF = ptr;
				return result;
			}

      /// <summary>
      /// Takes the input CLF filestructure and scales the referenced images by the given factors.
      /// </summary>
      /// <param name="inputCLF">
      /// Reference to inputCLF.
      /// </param>
      /// <param name="matrix">
      /// The Transform Matrix.
      /// </param>
      /// <param name="outputCLF">
      /// [Output] A SharedMinosClf object containing the CLF if successful otherwise 0.
      /// </param>
      /// <returns>
      /// True if successfull otherwise false.
      /// </returns>
      [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
      public static bool CLFTransform(CLF inputCLF, Image.TMatrix matrix, out SharedMinosClf outputCLF) {
				IntPtr ptr = IntPtr.Zero;
				Boolean result = MinosLib.CLFTransform(inputCLF, matrix, out ptr);
				if(result)
					outputCLF = new SharedMinosClf(ptr, false);
				else
					outputCLF = null;
				return result;
			}

			/// <summary>
			/// Transforms the all definitions (extent, instances, modelwindow, featurewindow) of an image with a tranformation matrix.
			/// </summary>
			/// <param name="inputMTS">
			/// Reference to inputMTS.
			/// </param>
			/// <param name="matrix">
			/// The Transform Matrix.
			/// </param>
			/// <param name="outputMTS">
			/// [Output] A MTS instance(MTSIMAGE handle) if successful otherwise 0.
			/// </param>
			/// <returns>
			/// True if successfull otherwise false.
			/// </returns>
			public static bool MTSTransform(MTS inputMTS, Image.TMatrix matrix, out MTS outputMTS) {
				IntPtr ptr = IntPtr.Zero;
				Boolean result = MinosLib.MTSTransform(inputMTS, matrix, out ptr);
				outputMTS = ptr;
				return result;
			}

      /// <summary>
      /// Transforms the all definitions (extent, instances, modelwindow, featurewindow) of an image with a tranformation matrix.
      /// </summary>
      /// <param name="inputMTS">
      /// Reference to inputMTS.
      /// </param>
      /// <param name="matrix">
      /// The Transform Matrix.
      /// </param>
      /// <param name="outputMTS">
      /// [Output] A SharedMts object containing the MTS if successful otherwise 0.
      /// </param>
      /// <returns>
      /// True if successfull otherwise false.
      /// </returns>
      public static bool MTSTransform(MTS inputMTS, Image.TMatrix matrix, out SharedMts outputMTS) {
				IntPtr ptr = IntPtr.Zero;
				Boolean result = MinosLib.MTSTransform(inputMTS, matrix, out ptr);
				if(result)
					outputMTS = new SharedMts(ptr, false);
				else
					outputMTS = null;
				return result;
			}

			/// <summary>
			/// Verify a given image within the known models of an MTS, interpreting the image as a token of several models.
			/// </summary>
			/// <param name="mts">
			/// Specifies the MTS.
			/// </param>
			/// <param name="image">
			/// Specifies the image.
			/// </param>
			/// <param name="index">
			/// Determines the image plane to use.
			/// </param>
			/// <param name="area">
			/// The TArea structure defines the area (if not NIL), used for truncated search.
			/// </param>
			/// <param name="translatedArea">
			/// TArea structure, defines the area (if not NIL), used for truncated search and model offsetting (e.g., used for text field parsing).
			/// </param>
			/// <param name="corThresh">
			/// Thresholdvalue for each model in the token.
			/// </param>
			/// <param name="token">
			/// [Output] Text string used for token parsing, the model names corresponding to characters in this string result in a token read.
			/// For instance, a '|' as character in this text, that has not been inserted as named model in the MTS will cause the token read to fail, if found.
			/// </param>
			/// <param name="minCor">
			/// [Output] The minimum correlation value of all token characters.
			/// </param>
			/// <param name="count">
			/// [Output] The number of token characters.
			/// </param>
			/// <returns>
			/// True if successfull otherwise false.
			/// </returns>
          [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Reviewed. Suppression is OK here.")]
          public static bool MTSVerifyToken(MTS mts, Image.IMG image, Int32 index, Image.TArea area, Image.TArea translatedArea, double corThresh, out String token, out double minCor, out Int32 count) {
				StringBuilder sb = new StringBuilder(2048);
				Boolean result = MinosLib.MTSVerifyToken(mts, image, index, area, translatedArea, corThresh, sb, out minCor, out count);
				token = sb.ToString();
				return result;
			}
		}
	}
}
