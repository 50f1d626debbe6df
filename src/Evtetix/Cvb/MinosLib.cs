/*
 * Declares the platform-invoke bindings to the native MinosCVC library, and each managed method
 * forwards straight to the exported function named in its EntryPoint. Native objects appear here
 * only as IntPtr handles. Filter, search, learn, transform and load functions return new handles
 * through out parameters, and most other functions take an existing handle as their first
 * argument. Training-set handles are built from images, models and instances, learned into a
 * classifier handle, and searched with that classifier to produce a results handle that can be
 * counted, sorted and indexed. The Share and Release pairs at the end are what SharedMinosClf,
 * SharedMinosResults and SharedMts call to add and drop references.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using static Cvb.Minos;
using static Cvb.Image;
using System.Security;

namespace Evtetix.Cvb
{
/// <summary>
/// The attribute skips the runtime's security stack walk on each native call under .NET Framework,
/// and being internal keeps these raw entry points inside this assembly.
/// </summary>
[SuppressUnmanagedCodeSecurity]
internal static class MinosLib
    {
        /// <summary>
        /// Name of the native library
        /// </summary>
        public const string MINOSLIB = "MinosCVC";

        #region METHODS

        /// <summary>
        /// The bool return has no MarshalAs, so it uses the P/Invoke default of a 4-byte Win32
        /// BOOL, and subPixel is marshaled the same way. The best correlation and its x and y come
        /// back through the three out doubles.
        /// </summary>
        [DllImport(MINOSLIB, EntryPoint = "OptCorrelation")]
        public static extern bool OptCorrelation(IntPtr image, IntPtr template, int imagePlaneIndex, int templatePlaneIndex, int density,
              TArea area, [MarshalAs(UnmanagedType.Bool)] bool subPixel, out double optCorrelation, out double x, out double y);

        /// <summary>
        /// The progress delegate and pProgress pointer are handed to native code, so the caller
        /// must keep the delegate object referenced until the call returns, or the garbage
        /// collector may collect it while native code still calls it. All hits come back as one
        /// results handle, which is read with SearchResultsCount and SearchResult.
        /// </summary>
        [DllImport(MINOSLIB, EntryPoint = "OptCorrelations")]
        public static extern bool OptCorrelations(IntPtr image, IntPtr template, int imagePlaneIndex, int templatePlaneIndex, int density,
              TArea area, double AThreshold, int ARadius, int AMaxSearch, TFCallbackScan progress, IntPtr pProgress, out IntPtr results);

        /// <summary>
        /// The managed name drops the 3x3 suffix of the exported name. Only the EntryPoint string
        /// must match the export, so the method can be renamed, but that string cannot.
        /// </summary>
        [DllImport(MINOSLIB, EntryPoint = "FilterLaplace3x3")]
        public static extern bool FilterLaplace(IntPtr inputImage, out IntPtr outputImage);

        /// <summary>
        /// Like every fixed filter in this group, it reads the input image handle and returns a
        /// separate output image handle through the out parameter, with success reported by the
        /// bool.
        /// </summary>
        [DllImport(MINOSLIB, EntryPoint = "FilterSharpen")]
        public static extern bool FilterSharpen(IntPtr inputImage, out IntPtr outputImage);

        /// <summary>
        /// Same input and output pattern as the other fixed filters. Only the exported name selects
        /// the kernel.
        /// </summary>
        [DllImport(MINOSLIB, EntryPoint = "FilterLow2x2")]
        public static extern bool FilterLow2x2(IntPtr inputImage, out IntPtr outputImage);

        [DllImport(MINOSLIB, EntryPoint = "FilterLow3x3")]
        public static extern bool FilterLow3x3(IntPtr inputImage, out IntPtr outputImage);

        [DllImport(MINOSLIB, EntryPoint = "FilterLow5x5")]
        public static extern bool FilterLow5x5(IntPtr inputImage, out IntPtr outputImage);

        /// <summary>
        /// Morphological filters use the same handle-in, handle-out shape, so callers can chain
        /// them by passing one call's output image as the next call's input.
        /// </summary>
        [DllImport(MINOSLIB, EntryPoint = "FilterDilate")]
        public static extern bool FilterDilate(IntPtr inputImage, out IntPtr outputImage);

        [DllImport(MINOSLIB, EntryPoint = "FilterErode")]
        public static extern bool FilterErode(IntPtr inputImage, out IntPtr outputImage);

        [DllImport(MINOSLIB, EntryPoint = "FilterEdge2x2")]
        public static extern bool FilterEdge2x2(IntPtr inputImage, out IntPtr outputImage);

        [DllImport(MINOSLIB, EntryPoint = "FilterEdge3x3")]
        public static extern bool FilterEdge3x3(IntPtr inputImage, out IntPtr outputImage);

        /// <summary>
        /// The pyramid variants keep the same signature as the smoothing filters. Nothing in the
        /// declaration describes the size of the output image.
        /// </summary>
        [DllImport(MINOSLIB, EntryPoint = "FilterPyramid3x3")]
        public static extern bool FilterPyramid3x3(IntPtr inputImage, out IntPtr outputImage);

        [DllImport(MINOSLIB, EntryPoint = "FilterPyramid4x4")]
        public static extern bool FilterPyramid4x4(IntPtr inputImage, out IntPtr outputImage);

        [DllImport(MINOSLIB, EntryPoint = "FilterPyramid5x5")]
        public static extern bool FilterPyramid5x5(IntPtr inputImage, out IntPtr outputImage);


        /// <summary>
        /// highPassBool is declared as Int16, so it crosses the boundary as a 2-byte integer and
        /// not as a marshaled bool. Changing its type would change the stack layout the export
        /// expects.
        /// </summary>
        [DllImport(MINOSLIB, EntryPoint = "ButterWorth")]
        public static extern bool ButterWorth(IntPtr inputImage, Int16 highPassBool, double gain, 
            int addOffset, int order, double range, out IntPtr outputImage);

        /// <summary>
        /// Passing the filter definition by ref gives native code a pointer to the caller's struct
        /// rather than a copy on the stack.
        /// </summary>
        [DllImport(MINOSLIB, EntryPoint = "FilterUser2x2")]
        public static extern bool FilterUser2x2(IntPtr inputImage, ref TFilterDef filterDef, out IntPtr outputImage);

        [DllImport(MINOSLIB, EntryPoint = "FilterUser3x3")]
        public static extern bool FilterUser3x3(IntPtr inputImage, ref TFilterDef filterDef, out IntPtr outputImage);

        [DllImport(MINOSLIB, EntryPoint = "FilterUser5x5")]
        public static extern bool FilterUser5x5(IntPtr inputImage, ref TFilterDef filterDef, out IntPtr outputImage);

        /// <summary>
        /// The matched model name comes back as a raw pointer in pName, so the marshaler neither
        /// converts nor frees it. The caller must turn it into a string before it is needed.
        /// </summary>
        [DllImport(MINOSLIB, EntryPoint = "SearchOptimumW")]
        public static extern bool SearchOptimum(IntPtr clf, IntPtr image, int index, int density, TArea area, out double quality, out double xPos,
              out double yPos, out double dX, out double dY, out IntPtr pName);

        /// <summary>
        /// Same outputs as SearchOptimum: quality, position, dX and dY, and a name pointer, all
        /// written through out parameters.
        /// </summary>
        [DllImport(MINOSLIB, EntryPoint = "SubpixelOptimumW")]
        public static extern bool SubpixelOptimum(IntPtr clf, IntPtr image, int index, int density, TArea area, out double quality, out double xPos,
              out double yPos, out double dX, out double dY, out IntPtr pName);

        /// <summary>
        /// Same outputs as SearchOptimum. The two functions differ only in the exported function
        /// they bind to.
        /// </summary>
        [DllImport(MINOSLIB, EntryPoint = "SearchFirstW")]
        public static extern bool SearchFirst(IntPtr clf, IntPtr image, int index, int density, TArea area, out double quality, out double xPos,
              out double yPos, out double dX, out double dY, out IntPtr pName);

        /// <summary>
        /// radius and maxSearch are passed through unchanged. Instead of a single hit, all matches
        /// are returned in one results handle.
        /// </summary>
        [DllImport(MINOSLIB, EntryPoint = "SearchAll")]
        public static extern bool SearchAll(IntPtr clf, IntPtr image, int index, int density, TArea area, int radius, int maxSearch, out IntPtr results);

        /// <summary>
        /// The StringBuilder is marshaled as a UTF-16 buffer of its current Capacity that native
        /// code writes into, so the caller must size it before the call. charCount reports the
        /// number of characters read.
        /// </summary>
        [DllImport(MINOSLIB, EntryPoint = "ReadTokenW", CharSet = CharSet.Unicode)]
        public static extern bool ReadToken(IntPtr clf, IntPtr image, int index, int density, TArea area, TArea translatedArea, int maxSearch,
              out double quality, out double xPos, out double yPos, out double dX, out double dY, out IntPtr pName, out int charCount,
              [MarshalAs(UnmanagedType.LPWStr)] StringBuilder token);

        /// <summary>
        /// Same buffer rule as ReadToken: the caller pre-sizes the token StringBuilder, because
        /// native code cannot grow it.
        /// </summary>
        [DllImport(MINOSLIB, EntryPoint = "ReadTokenFirstW", CharSet = CharSet.Unicode)]
        public static extern bool ReadTokenFirst(IntPtr clf, IntPtr image, int index, int density, TArea area, TArea translatedArea, int maxSearch,
              out double quality, out double xPos, out double yPos, out double dX, out double dY, out IntPtr pName, out int charCount,
              [MarshalAs(UnmanagedType.LPWStr)] StringBuilder token);

        /// <summary>
        /// Unlike ReadToken, the outcome comes back as a results handle rather than as a filled
        /// string buffer.
        /// </summary>
        [DllImport(MINOSLIB, EntryPoint = "ReadVerifyToken")]
        public static extern bool ReadVerifyToken(IntPtr clf, IntPtr image, int index, int density, TArea area, TArea translatedArea, int maxSearch,
              out IntPtr results);

        [DllImport(MINOSLIB, EntryPoint = "ReadCharacterList")]
        public static extern bool ReadCharacterList(IntPtr clf, IntPtr image, int index, int density, TArea area, TArea translatedArea, int maxSearch,
              out IntPtr results);

        /// <summary>
        /// Returns the new training-set handle directly instead of through an out parameter with a
        /// success flag. expRadius and corThresh are the same pair later changed with
        /// SetMTSCorelParams.
        /// </summary>
        [DllImport(MINOSLIB, EntryPoint = "CreateMTS")]
        public static extern IntPtr CreateMTS(double expRadius, double corThresh);

        /// <summary>
        /// Returns the handle of the image entry added to the training set. NewMTSImageIndex
        /// additionally passes a plane index.
        /// </summary>
        [DllImport(MINOSLIB, EntryPoint = "NewMTSImage")]
        public static extern IntPtr NewMTSImage(IntPtr mts, IntPtr image);

        [DllImport(MINOSLIB, EntryPoint = "NewMTSImageIndex")]
        public static extern IntPtr NewMTSImageIndex(IntPtr mts, IntPtr image, int index);

        /// <summary>
        /// The matrix struct is passed by value, so native code gets its own copy of the transform.
        /// </summary>
        [DllImport(MINOSLIB, EntryPoint = "TransformMTSImage")]
        public static extern bool TransformMTSImage(IntPtr mtsImage, TMatrix matrix);

        [DllImport(MINOSLIB, EntryPoint = "RemoveMTSImage")]
        public static extern bool RemoveMTSImage(IntPtr mtsImage);

        /// <summary>
        /// CharSet.Unicode makes the managed name string cross as a UTF-16 pointer. x and y and the
        /// area are passed together with it.
        /// </summary>
        [DllImport(MINOSLIB, EntryPoint = "NewMTSModelW", CharSet = CharSet.Unicode)]
        public static extern IntPtr NewMTSModel(IntPtr mtsImage, String name, double x, double y, TArea area);

        [DllImport(MINOSLIB, EntryPoint = "RemoveMTSModel")]
        public static extern bool RemoveMTSModel(IntPtr mtsModel);

        [DllImport(MINOSLIB, EntryPoint = "TranslateModelOrigin")]
        public static extern bool TranslateModelOrigin(IntPtr mtsModel);

        /// <summary>
        /// x and y are passed by ref, so native code reads the caller's values and can write
        /// adjusted coordinates back into the same variables. askForce crosses as a 4-byte BOOL.
        /// </summary>
        [DllImport(MINOSLIB, EntryPoint = "NewMTSInstanceW", CharSet = CharSet.Unicode)]
        public static extern bool NewMTSInstance(IntPtr image, String name, [MarshalAs(UnmanagedType.Bool)] bool askForce,
              ref double x, ref double y, out IntPtr instance);

        [DllImport(MINOSLIB, EntryPoint = "RemoveMTSInstance")]
        public static extern bool RemoveMTSInstance(IntPtr mtsInstance);

        /// <summary>
        /// Returns a new image handle built from the given instance handle.
        /// </summary>
        [DllImport(MINOSLIB, EntryPoint = "CreateImageFromInstance")]
        public static extern IntPtr CreateImageFromInstance(IntPtr mtsInstance);

        /// <summary>
        /// Like the other check functions, it takes a progress delegate that must stay referenced
        /// for the whole call, plus a pPrivate pointer passed along with it, and it returns a
        /// results handle.
        /// </summary>
        [DllImport(MINOSLIB, EntryPoint = "MTSConsistencyCheck")]
        public static extern bool MTSConsistencyCheck(IntPtr mts, double threshold, int density, TFCheckProgress progress, IntPtr pPrivate, out IntPtr results);

        [DllImport(MINOSLIB, EntryPoint = "MTSImageCheck")]
        public static extern bool MTSImageCheck(IntPtr mtsImage, double threshold, int density, TFCheckProgress progress, IntPtr pPrivate, out IntPtr results);

        [DllImport(MINOSLIB, EntryPoint = "MTSModelCheck")]
        public static extern bool MTSModelCheck(IntPtr mtsModel, double threshold, int density, TFCheckProgress progress, IntPtr pPrivate, out IntPtr results);

        /// <summary>
        /// Takes both a model and an image handle, so the check covers that pair. Otherwise it has
        /// the same threshold, density, progress and results parameters as the other checks.
        /// </summary>
        [DllImport(MINOSLIB, EntryPoint = "MTSModelImageCheck")]
        public static extern bool MTSModelImageCheck(IntPtr mtsModel, IntPtr mtsImage, double threshold, int density, TFCheckProgress progress, IntPtr pPrivate, out IntPtr results);

        /// <summary>
        /// The learn-control structure is marshaled by value as a struct. The learned classifier
        /// comes back through the out handle, and the training-set handle passed in stays a
        /// separate object.
        /// </summary>
        [DllImport(MINOSLIB, EntryPoint = "LearnCLFFromMTSW", CharSet = CharSet.Unicode)]
        public static extern bool LearnCLFFromMTS(IntPtr mts, String mtsName, [MarshalAs(UnmanagedType.Struct)] TLearnControlStructure lcs, out IntPtr clf);

        /// <summary>
        /// Produces a new classifier handle in outputCLF instead of changing inputCLF, so the
        /// caller ends up holding two handles.
        /// </summary>
        [DllImport(MINOSLIB, EntryPoint = "CLFSetGlobalAdvance")]
        public static extern bool CLFSetGlobalAdvance(IntPtr inputCLF, int dX, int dY, out IntPtr outputCLF);

        [DllImport(MINOSLIB, EntryPoint = "CLFTransform")]
        public static extern bool CLFTransform(IntPtr inputCLF, TMatrix matrix, out IntPtr outputCLF);

        /// <summary>
        /// Same pattern as CLFTransform: the input training-set handle is passed in and a
        /// transformed one is returned separately.
        /// </summary>
        [DllImport(MINOSLIB, EntryPoint = "MTSTransform")]
        public static extern bool MTSTransform(IntPtr inputMTS, TMatrix matrix, out IntPtr outputMTS);

        /// <summary>
        /// Here the token StringBuilder is the text to verify and is sent in as UTF-16. minCor and
        /// count come back through out parameters.
        /// </summary>
        [DllImport(MINOSLIB, EntryPoint = "MTSVerifyTokenW", CharSet = CharSet.Unicode)]
        public static extern bool MTSVerifyToken(IntPtr mts, IntPtr image, int index, TArea area, TArea translatedArea,
              double corThresh, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder token, out double minCor, out int count);

        /// <summary>
        /// The Is functions each take a raw handle and report through their bool return whether it
        /// is of the named kind, which is useful before wrapping an IntPtr of unknown origin.
        /// </summary>
        [DllImport(MINOSLIB, EntryPoint = "IsCLF")]
        public static extern bool IsCLF(IntPtr clf);

        [DllImport(MINOSLIB, EntryPoint = "IsOldCLF")]
        public static extern bool IsOldCLF(IntPtr clf);

        [DllImport(MINOSLIB, EntryPoint = "IsResults")]
        public static extern bool IsResults(IntPtr results);

        [DllImport(MINOSLIB, EntryPoint = "IsMTS")]
        public static extern bool IsMTS(IntPtr mts);

        [DllImport(MINOSLIB, EntryPoint = "IsMTSImage")]
        public static extern bool IsMTSImage(IntPtr mtsImage);

        [DllImport(MINOSLIB, EntryPoint = "IsMTSModel")]
        public static extern bool IsMTSModel(IntPtr mtsModel);

        [DllImport(MINOSLIB, EntryPoint = "IsMTSInstance")]
        public static extern bool IsMTSInstance(IntPtr mtsInstance);

        /// <summary>
        /// The file name crosses as UTF-16 because of CharSet.Unicode. A loaded classifier is
        /// returned through the out handle.
        /// </summary>
        [DllImport(MINOSLIB, EntryPoint = "LoadCLFFileW", CharSet = CharSet.Unicode)]
        public static extern bool LoadCLFFile(String fileName, out IntPtr clf);

        [DllImport(MINOSLIB, EntryPoint = "WriteCLFFileW", CharSet = CharSet.Unicode)]
        public static extern bool WriteCLFFile(IntPtr clf, String fileName);

        /// <summary>
        /// memory and capacity are pointer-sized IntPtr values, matching the pointer-sized value
        /// that GetCLFSize returns, and the caller supplies the buffer that memory points to.
        /// </summary>
        [DllImport(MINOSLIB, EntryPoint = "CLFToMemory")]
        public static extern bool CLFToMemory(IntPtr clf, IntPtr memory, IntPtr capacity);

        /// <summary>
        /// Rebuilds a classifier from a caller-owned buffer and its pointer-sized capacity,
        /// returning a new handle.
        /// </summary>
        [DllImport(MINOSLIB, EntryPoint = "MemoryToCLF")]
        public static extern bool MemoryToCLF(IntPtr memory, IntPtr capacity, out IntPtr clf);

        [DllImport(MINOSLIB, EntryPoint = "LoadMTSFileW", CharSet = CharSet.Unicode)]
        public static extern bool LoadMTSFile(String filename, out IntPtr mts);

        [DllImport(MINOSLIB, EntryPoint = "WriteMTSFileW", CharSet = CharSet.Unicode)]
        public static extern bool WriteMTSFile(IntPtr mts, String filename);

        /// <summary>
        /// Same buffer contract as CLFToMemory, but for a training set, paired with the
        /// pointer-sized value from GetMTSSize.
        /// </summary>
        [DllImport(MINOSLIB, EntryPoint = "MTSToMemory")]
        public static extern bool MTSToMemory(IntPtr mts, IntPtr memory, IntPtr capacity);

        [DllImport(MINOSLIB, EntryPoint = "MemoryToMTS")]
        public static extern bool MemoryToMTS(IntPtr memory, IntPtr capacity, out IntPtr mts);

        /// <summary>
        /// index selects one entry of the results handle, whose entries SearchResultsCount counts.
        /// As with the search functions, the name comes back as an unconverted pointer. AID is an
        /// extra integer output.
        /// </summary>
        [DllImport(MINOSLIB, EntryPoint = "SearchResultW")]
        public static extern bool SearchResult(IntPtr results, int index, out double quality, out double xPos, out double yPos,
              out double dX, out double dY, out IntPtr pName, out int AID);

        /// <summary>
        /// Returns the entry count directly as an int, with no success flag.
        /// </summary>
        [DllImport(MINOSLIB, EntryPoint = "SearchResultsCount")]
        public static extern int SearchResultsCount(IntPtr results);

        [DllImport(MINOSLIB, EntryPoint = "SortResultsByName")]
        public static extern bool SortResultsByName(IntPtr results);

        [DllImport(MINOSLIB, EntryPoint = "SortResultsByQuality")]
        public static extern bool SortResultsByQuality(IntPtr results);

        /// <summary>
        /// x and y give the reference point for ordering by position.
        /// </summary>
        [DllImport(MINOSLIB, EntryPoint = "SortResultsByPosition")]
        public static extern bool SortResultsByPosition(IntPtr results, double x, double y);

        /// <summary>
        /// number is passed as-is to the native function, which trims the results object in place.
        /// </summary>
        [DllImport(MINOSLIB, EntryPoint = "TruncateResults")]
        public static extern bool TruncateResults(IntPtr results, int number);

        [DllImport(MINOSLIB, EntryPoint = "GetCLFSize")]
        public static extern IntPtr GetCLFSize(IntPtr clf);

        /// <summary>
        /// The classifier's extent comes back as four separate ints in left, top, right, bottom
        /// order.
        /// </summary>
        [DllImport(MINOSLIB, EntryPoint = "GetCLFExtent")]
        public static extern bool GetCLFExtent(IntPtr clf, out int l, out int t, out int r, out int b);

        [DllImport(MINOSLIB, EntryPoint = "SetCLFTrigger")]
        public static extern bool SetCLFTrigger(IntPtr clf, int ATrigger);

        [DllImport(MINOSLIB, EntryPoint = "GetCLFTrigger")]
        public static extern bool GetCLFTrigger(IntPtr clf, out int ATrigger);

        [DllImport(MINOSLIB, EntryPoint = "SetCLFThreshold")]
        public static extern bool SetCLFThreshold(IntPtr clf, double threshold);

        [DllImport(MINOSLIB, EntryPoint = "GetCLFThreshold")]
        public static extern bool GetCLFThreshold(IntPtr clf, out double threshold);

        [DllImport(MINOSLIB, EntryPoint = "SetCLFQualityType")]
        public static extern bool SetCLFQualityType(IntPtr clf, int quality);

        [DllImport(MINOSLIB, EntryPoint = "GetCLFQualityType")]
        public static extern bool GetCLFQualityType(IntPtr clf, out int quality);

        /// <summary>
        /// The int array is blittable, so it is pinned and passed as a pointer to its first
        /// element, and native writes land directly in the caller's array. The caller must size it
        /// for everything the function writes.
        /// </summary>
        [DllImport(MINOSLIB, EntryPoint = "GetCLFLCS")]
        public static extern bool GetCLFLCS(IntPtr clf, [MarshalAs(UnmanagedType.LPArray)] int[] lcsData);

        [DllImport(MINOSLIB, EntryPoint = "SetCLFCommentW", CharSet = CharSet.Unicode)]
        public static extern bool SetCLFComment(IntPtr clf, String comment);

        /// <summary>
        /// Returns a raw string pointer that is neither converted nor freed here.
        /// </summary>
        [DllImport(MINOSLIB, EntryPoint = "CLFCommentW")]
        public static extern IntPtr CLFComment(IntPtr clf);

        [DllImport(MINOSLIB, EntryPoint = "CLFMTSNameW")]
        public static extern IntPtr CLFMTSName(IntPtr clf);

        /// <summary>
        /// The result is a raw pointer, so CharSet has nothing to convert on this declaration. The
        /// caller reads the text from the pointer.
        /// </summary>
        [DllImport(MINOSLIB, EntryPoint = "CLFCreationDateW", CharSet = CharSet.Unicode)]
        public static extern IntPtr CLFCreationDate(IntPtr clf);

        /// <summary>
        /// Returns the model count as a plain int, with no success flag.
        /// </summary>
        [DllImport(MINOSLIB, EntryPoint = "NumCLFModels")]
        public static extern int NumCLFModels(IntPtr clf);

        /// <summary>
        /// The bool argument has no MarshalAs, so it takes the default 4-byte BOOL form, the same
        /// as the out bool in GetMTSModified.
        /// </summary>
        [DllImport(MINOSLIB, EntryPoint = "SetMTSModified")]
        public static extern bool SetMTSModified(IntPtr mts, bool isModified);

        [DllImport(MINOSLIB, EntryPoint = "GetMTSModified")]
        public static extern bool GetMTSModified(IntPtr mts, out bool isModified);

        /// <summary>
        /// NumMTSImages, NumMTSModels, NumMTSInstances and NumMTSClasses each return their count
        /// directly. These counts bound the index accepted by MTSImage, MTSModel and MTSInstance.
        /// </summary>
        [DllImport(MINOSLIB, EntryPoint = "NumMTSImages")]
        public static extern int NumMTSImages(IntPtr mts);

        [DllImport(MINOSLIB, EntryPoint = "NumMTSModels")]
        public static extern int NumMTSModels(IntPtr mts);

        [DllImport(MINOSLIB, EntryPoint = "NumMTSInstances")]
        public static extern int NumMTSInstances(IntPtr mts);

        [DllImport(MINOSLIB, EntryPoint = "NumMTSClasses")]
        public static extern int NumMTSClasses(IntPtr mts);

        /// <summary>
        /// Returns the handle of the image entry at index. The call takes no out parameter and
        /// returns no success flag.
        /// </summary>
        [DllImport(MINOSLIB, EntryPoint = "MTSImage")]
        public static extern IntPtr MTSImage(IntPtr mts, int index);

        [DllImport(MINOSLIB, EntryPoint = "MTSModel")]
        public static extern IntPtr MTSModel(IntPtr mts, int index);

        [DllImport(MINOSLIB, EntryPoint = "MTSInstance")]
        public static extern IntPtr MTSInstance(IntPtr mts, int index);

        [DllImport(MINOSLIB, EntryPoint = "GetMTSExtent")]
        public static extern bool GetMTSExtent(IntPtr mts, out int l, out int t, out int r, out int b);

        /// <summary>
        /// The feature window is filled into an out TArea struct rather than returned by value.
        /// </summary>
        [DllImport(MINOSLIB, EntryPoint = "GetMTSLastFeatureWnd")]
        public static extern bool GetMTSLastFeatureWnd(IntPtr mts, out TArea area);

        [DllImport(MINOSLIB, EntryPoint = "SetMTSCommentW", CharSet = CharSet.Unicode)]
        public static extern bool SetMTSComment(IntPtr mts, String comment);

        [DllImport(MINOSLIB, EntryPoint = "MTSCommentW")]
        public static extern IntPtr MTSComment(IntPtr mts);

        /// <summary>
        /// Takes the same two parameters that CreateMTS took, so a training set can change them
        /// after creation.
        /// </summary>
        [DllImport(MINOSLIB, EntryPoint = "SetMTSCorelParams")]
        public static extern bool SetMTSCorelParams(IntPtr mts, double expRadius, double corThresh);

        [DllImport(MINOSLIB, EntryPoint = "GetMTSCorelParams")]
        public static extern bool GetMTSCorelParams(IntPtr mts, out double exRadius, out double corThresh);

        /// <summary>
        /// ga crosses as a 4-byte BOOL alongside the two advance values.
        /// </summary>
        [DllImport(MINOSLIB, EntryPoint = "SetMTSGlobalAdvance")]
        public static extern bool SetMTSGlobalAdvance(IntPtr mts, bool ga, double gaX, double gaY);

        [DllImport(MINOSLIB, EntryPoint = "GetMTSGlobalAdvance")]
        public static extern bool GetMTSGlobalAdvance(IntPtr mts, out bool ga, out double gaX, out double gaY);

        [DllImport(MINOSLIB, EntryPoint = "GetMTSSize")]
        public static extern IntPtr GetMTSSize(IntPtr mts);

        /// <summary>
        /// The functions from here to InstanceY navigate between images, models and instances: each
        /// takes one handle and returns its index, its owner or a child handle.
        /// </summary>
        [DllImport(MINOSLIB, EntryPoint = "MTSImageIndex")]
        public static extern int MTSImageIndex(IntPtr mtsImage);

        [DllImport(MINOSLIB, EntryPoint = "GetMTSFromImage")]
        public static extern IntPtr GetMTSFromImage(IntPtr mtsImage);

        [DllImport(MINOSLIB, EntryPoint = "GetImageFromImage")]
        public static extern IntPtr GetImageFromImage(IntPtr mtsImage);

        [DllImport(MINOSLIB, EntryPoint = "NumMTSImageInstances")]
        public static extern int NumMTSImageInstances(IntPtr mtsImage);

        [DllImport(MINOSLIB, EntryPoint = "MTSImageInstance")]
        public static extern IntPtr MTSImageInstance(IntPtr mtsImage, int index);

        [DllImport(MINOSLIB, EntryPoint = "MTSModelIndex")]
        public static extern int MTSModelIndex(IntPtr mtsModel);

        [DllImport(MINOSLIB, EntryPoint = "GetMTSFromModel")]
        public static extern IntPtr GetMTSFromModel(IntPtr mtsModel);

        [DllImport(MINOSLIB, EntryPoint = "GetImageFromModel")]
        public static extern IntPtr GetImageFromModel(IntPtr mtsModel);

        /// <summary>
        /// Like GetMTSLastFeatureWnd, the window is written into an out TArea.
        /// </summary>
        [DllImport(MINOSLIB, EntryPoint = "GetFeatureWindow")]
        public static extern bool GetFeatureWindow(IntPtr mtsModel, out TArea featureWindow);

        [DllImport(MINOSLIB, EntryPoint = "SetFeatureWindow")]
        public static extern bool SetFeatureWindow(IntPtr mtsModel, TArea featureWindow);

        /// <summary>
        /// Returns the model name as a raw pointer for the caller to convert. SetModelName sends
        /// its name as UTF-16 because of CharSet.Unicode.
        /// </summary>
        [DllImport(MINOSLIB, EntryPoint = "GetModelNameW")]
        public static extern IntPtr GetModelName(IntPtr mtsModel);

        [DllImport(MINOSLIB, EntryPoint = "SetModelNameW", CharSet = CharSet.Unicode)]
        public static extern bool SetModelName(IntPtr mtsModel, String name);

        /// <summary>
        /// The advance is read as two doubles, while GetCLFModelData reports the classifier's
        /// advance as ints.
        /// </summary>
        [DllImport(MINOSLIB, EntryPoint = "GetModelAdvance")]
        public static extern bool GetModelAdvance(IntPtr mtsModel, out double x, out double y);

        [DllImport(MINOSLIB, EntryPoint = "SetModelAdvance")]
        public static extern bool SetModelAdvance(IntPtr mtsModel, double x, double y);

        [DllImport(MINOSLIB, EntryPoint = "NumMTSModelInstances")]
        public static extern int NumMTSModelInstances(IntPtr mtsModel);

        [DllImport(MINOSLIB, EntryPoint = "MTSModelInstance")]
        public static extern IntPtr MTSModelInstance(IntPtr mtsModel, int index);

        [DllImport(MINOSLIB, EntryPoint = "InstanceIndex")]
        public static extern int InstanceIndex(IntPtr mtsInstance);

        [DllImport(MINOSLIB, EntryPoint = "GetMTSFromInstance")]
        public static extern IntPtr GetMTSFromInstance(IntPtr mtsInstance);

        [DllImport(MINOSLIB, EntryPoint = "GetImageFromInstance")]
        public static extern IntPtr GetImageFromInstance(IntPtr mtsInstance);

        [DllImport(MINOSLIB, EntryPoint = "GetModelFromInstance")]
        public static extern IntPtr GetModelFromInstance(IntPtr mtsInstance);

        /// <summary>
        /// InstanceX and InstanceY return the coordinates as doubles directly, with no success
        /// flag.
        /// </summary>
        [DllImport(MINOSLIB, EntryPoint = "InstanceX")]
        public static extern double InstanceX(IntPtr mtsInstance);

        [DllImport(MINOSLIB, EntryPoint = "InstanceY")]
        public static extern double InstanceY(IntPtr mtsInstance);

        /// <summary>
        /// The name comes back as a raw pointer, while advanceX and advanceY are ints. index
        /// selects the model and should be below NumCLFModels.
        /// </summary>
        [DllImport(MINOSLIB, EntryPoint = "GetCLFModelDataW")]
        public static extern bool GetCLFModelData(IntPtr clf, int index, out IntPtr pName, out int advanceX, out int advanceY);

        /// <summary>
        /// The name is sent as UTF-16 because of CharSet.Unicode. The advance values are ints, as
        /// in GetCLFModelData.
        /// </summary>
        [DllImport(MINOSLIB, EntryPoint = "SetCLFModelDataW", CharSet = CharSet.Unicode)]
        public static extern bool SetCLFModelData(IntPtr clf, int index, String name, int advanceX, int advanceY);
        #endregion //METHODS

        /// <summary>
        /// Increase the reference counter of an existing CLF
        /// </summary>
        /// <param name="clf">The handle of the CLF to share</param>
        /// <returns>True on success and False on failure</returns>
        [DllImport(MINOSLIB, EntryPoint = "ShareClf")] 
        public static extern bool ShareClf(IntPtr clf);

        /// <summary>
        /// Decrease the reference counter of ane CLF
        /// </summary>
        /// <param name="clf">The CLF handle</param>
        /// <returns>True on success and False on failure</returns>
        [DllImport(MINOSLIB, EntryPoint = "ReleaseClf")]
        public static extern bool ReleaseClf(ref IntPtr clf);

        #region Results
        /// <summary>
        /// Increase the reference counter of an existing
        /// results
        /// </summary>
        /// <param name="results">The handle of the RESULTS to share</param>
        /// <returns>True on success and False on failure</returns>
        [DllImport(MINOSLIB, EntryPoint = "ShareResults")]
        public static extern bool ShareResults(IntPtr results);


        /// <summary>
        /// Decrease the reference counter of ane  results
        /// </summary>
        /// <param name="results">The results handle</param>
        /// <returns>True on success and False on failure</returns>
        [DllImport(MINOSLIB, EntryPoint = "ReleaseResults")]
        public static extern bool ReleaseResults(ref IntPtr results);
        #endregion //Results

        #region MTS
        /// <summary>
        /// Increase the reference counter of an existing MTS
        /// </summary>
        /// <param name="mts">The handle of the MTS to share</param>
        /// <returns>True on success and False on failure</returns>
        [DllImport(MINOSLIB, EntryPoint = "ShareMts")]
        public static extern bool ShareMts(IntPtr mts);

        /// <summary>
        /// Decrease the reference counter of ane MTS
        /// </summary>
        /// <param name="mts">The MTS handle</param>
        /// <returns>True on success and False on failure</returns>
        [DllImport(MINOSLIB, EntryPoint = "ReleaseMts")]
        public static extern bool ReleaseMts(ref IntPtr mts);
        #endregion //MTS

    }//class MinosLib
}//namespace
