using System;
using System.Runtime.InteropServices;
using System.Threading;

internal partial class Module1
{
	/// <summary>
	/// DSearchReportJob constructor (884 bytes): the output job part (ConstructOutputJob) with the
	/// dtsSearchReportJob as its engine record at +724; the item bit vector at +876 starts empty.
	/// </summary>
	internal static unsafe DSearchReportJob* ConstructSearchReportJob(DSearchReportJob* a)
	{
		ConstructOutputJob((byte*)a, 884, sizeof(dtsSearchReportJob));
		return a;
	}

	/// <summary>
	/// DSearchReportJob destructor: the texts of its string properties and output string, its bit
	/// vector and its error record; bit 0 of flags also deletes the 884 bytes.
	/// </summary>
	internal static unsafe void* DestroySearchReportJob(DSearchReportJob* a, uint flags)
	{
		byte* p = (byte*)a;
		for (int offset = 144; offset <= 368; offset += 32)
		{
			ReleaseText((DString*)(p + offset));
		}
		ReleaseText((DString*)(p + 400));
		ClearBitVector((DBitVector*)(p + 876));
		FreeErrorInfo((dtsErrorInfo*)(p + 8));
		if ((flags & 1) != 0)
		{
			delete((void*)a, 884u);
		}
		return (void*)a;
	}

	// Callbacks of the stream record ExportStreamInfo fills (object at +26). The engine calls +30
	// as seek(object, position) and +34 as read(object, buffer, count) -> count (EngineReadStream).
	// The stream kinds carry one marker (+44) and no kind tag, and the only kind this part
	// constructs is DMemoryInputStream (ConstructMemoryStream, CloneMemoryStream), so the callbacks
	// serve that kind. No code calls +38, +78 or +94: they are given the three remaining stream
	// operations nothing else calls (position, size, file info), in the order the record grew
	// (+38 in the 74-byte record, +78 beside the 64-bit size at +86, +94 last); inferred.

	/// <summary>Address of SeekMemoryStreamCallback (record +30).</summary>
	internal static readonly unsafe int SeekStreamCallbackPtr = (int)(delegate*<void*, long, void>)&SeekMemoryStreamCallback;

	/// <summary>Address of StreamFileInfoCallback (record +94).</summary>
	internal static readonly unsafe int StreamFileInfoCallbackPtr = (int)(delegate*<void*, dtsFileInfo*, void>)&StreamFileInfoCallback;

	/// <summary>Address of MemoryStreamPositionCallback (record +38).</summary>
	internal static readonly unsafe int StreamPositionCallbackPtr = (int)(delegate*<void*, long>)&MemoryStreamPositionCallback;

	/// <summary>Address of StreamSizeCallback (record +78).</summary>
	internal static readonly unsafe int StreamSizeCallbackPtr = (int)(delegate*<void*, long>)&StreamSizeCallback;

	/// <summary>Address of ReadMemoryStreamCallback (record +34).</summary>
	internal static readonly unsafe int ReadStreamCallbackPtr = (int)(delegate*<void*, void*, int, int>)&ReadMemoryStreamCallback;

	/// <summary>
	/// Moves the read position of the stream pData to where; a pointer that is not a stream is
	/// ignored.
	/// </summary>
	private static unsafe void SeekMemoryStreamCallback(void* pData, long where)
	{
		DInputStreamBase* stream = AsInputStream(pData);
		if (stream != null)
		{
			SeekMemoryPosition((DMemoryInputStream*)stream, where);
		}
	}

	/// <summary>
	/// Reads up to bytes bytes of the stream pData into dest; the count read, -1 when pData is not
	/// a stream.
	/// </summary>
	private static unsafe int ReadMemoryStreamCallback(void* pData, void* dest, int bytes)
	{
		DInputStreamBase* stream = AsInputStream(pData);
		if (stream == null)
		{
			return -1;
		}
		return ReadBytes((DMemoryInputStream*)stream, dest, bytes);
	}

	/// <summary>
	/// The read position of the stream pData, -1 when pData is not a stream.
	/// </summary>
	private static unsafe long MemoryStreamPositionCallback(void* pData)
	{
		DInputStreamBase* stream = AsInputStream(pData);
		if (stream == null)
		{
			return -1L;
		}
		return GetMemoryPosition((DMemoryInputStream*)stream);
	}

	/// <summary>
	/// The size its file info gives the stream pData, -1 when pData is not a stream.
	/// </summary>
	private static unsafe long StreamSizeCallback(void* pData)
	{
		DInputStreamBase* stream = AsInputStream(pData);
		if (stream == null)
		{
			return -1L;
		}
		return GetSize(stream);
	}

	/// <summary>
	/// Copies the file info of the stream pData into info; a pointer that is not a stream leaves
	/// info as it is.
	/// </summary>
	private static unsafe void StreamFileInfoCallback(void* pData, dtsFileInfo* info)
	{
		DInputStreamBase* stream = AsInputStream(pData);
		if (stream != null)
		{
			CopyStreamFileInfo(stream, info);
		}
	}

	// Callbacks of the data source record ExportDataSource and ExportExtendedDataSource fill
	// (object at +4, its current document's info at +8 shown to the engine through +24); both parts
	// lay the data sources out alike (markers +4 and +228), so the crawler's ece/eci use them too.
	// The one data source kind in the library is the web data source (HttpReader.CWebDataSource, a
	// DDataSourceBase2); no code calls these slots. +8 and +12 are the two operations the public
	// DataSource declares, Rewind then GetNextDoc; +32, +36 and +40 take what the web source's gvh
	// (file info), gvi (stream) and gvf (name) take, gvg switching +32 and +36 off; inferred.

	/// <summary>Address of RewindDataSourceCallback (record +8).</summary>
	internal static readonly unsafe int RewindCallbackPtr = (int)(delegate*<void*, int>)&RewindDataSourceCallback;

	/// <summary>Address of NextDocDataSourceCallback (record +12).</summary>
	internal static readonly unsafe int NextDocCallbackPtr = (int)(delegate*<void*, int>)&NextDocDataSourceCallback;

	/// <summary>Address of DocInfoDataSourceCallback (record +32).</summary>
	internal static readonly unsafe int DocInfoCallbackPtr = (int)(delegate*<void*, dtsDataSourceFileInfo*, int>)&DocInfoDataSourceCallback;

	/// <summary>Address of DocStreamDataSourceCallback (record +36).</summary>
	internal static readonly unsafe int DocStreamCallbackPtr = (int)(delegate*<void*, dtsInputStream*, int>)&DocStreamDataSourceCallback;

	/// <summary>Address of NameDataSourceCallback (record +40).</summary>
	internal static readonly unsafe int DocNameCallbackPtr = (int)(delegate*<void*, sbyte*, int>)&NameDataSourceCallback;

	/// <summary>
	/// Starts the web data source pData over (WebSourceStartCrawl starts its crawl unless one is
	/// running): 0; -1 when pData is not a web (extended) data source, the only kind with a rewind.
	/// </summary>
	private static unsafe int RewindDataSourceCallback(void* pData)
	{
		DDataSourceBase2* source = AsExtendedDataSource(pData);
		if (source == null)
		{
			return -1;
		}
		WebSourceStartCrawl((HttpReader.CWebDataSource*)source);
		return 0;
	}

	/// <summary>
	/// The web data source's next-document step (WebSourceNextDoc): 0 when pData now holds the
	/// next page downloaded; -1 when the crawl has ended and every page was handed out, or when
	/// pData is not a web (extended) data source.
	/// </summary>
	private static unsafe int NextDocDataSourceCallback(void* pData)
	{
		DDataSourceBase2* source = AsExtendedDataSource(pData);
		int errorCode;
		return (source != null && WebSourceNextDoc((HttpReader.CWebDataSource*)source, &errorCode) >= 0) ? 0 : -1;
	}

	/// <summary>
	/// The web data source's answer for a document's file info (gvh); -1 when pData is not one.
	/// </summary>
	private static unsafe int DocInfoDataSourceCallback(void* pData, dtsDataSourceFileInfo* info)
	{
		DDataSourceBase2* source = AsExtendedDataSource(pData);
		if (source == null)
		{
			return -1;
		}
		return gvh((HttpReader.CWebDataSource*)source, info);
	}

	/// <summary>
	/// The web data source's answer for a document's stream (gvi); -1 when pData is not one.
	/// </summary>
	private static unsafe int DocStreamDataSourceCallback(void* pData, dtsInputStream* stream)
	{
		DDataSourceBase2* source = AsExtendedDataSource(pData);
		if (source == null)
		{
			return -1;
		}
		return gvi((HttpReader.CWebDataSource*)source, stream);
	}

	/// <summary>
	/// The web data source's answer for a name (gvf); -1 when pData is not one.
	/// </summary>
	private static unsafe int NameDataSourceCallback(void* pData, sbyte* name)
	{
		DDataSourceBase2* source = AsExtendedDataSource(pData);
		if (source == null)
		{
			return -1;
		}
		return gvf((HttpReader.CWebDataSource*)source, name);
	}

	/// <summary>
	/// The text a file name must contain for CloseFile (and the crawler's DFileClose) to delete the
	/// file after closing it. The text is not in the code, and nothing in this library sets the
	/// DFile +13 flag that makes CloseFile read it, so it stays null (IndexOfFrom and Find find
	/// nothing).
	/// </summary>
	internal static unsafe sbyte* TempFileMarker;

	/// <summary>
	/// Runs the path conversion: the request is the engine's dtsConvertPathRequest, its flags
	/// (+104) and site id (+120) set by the SetConvertPath* functions, each of which ends here.
	/// </summary>
	internal static unsafe void RunConvertPath(DConvertPathRequest* a)
	{
		dtssConvertPath2((dtsConvertPathRequest*)a);
	}

	/// <summary>
	/// A job's handling of its error record (GetErrorJobResult): the newest message (codes +8,
	/// texts +12, arguments +16 and +20, count +36) goes to OnJobError, and ShouldJobContinue
	/// gives the answer; 0 when the record holds no message.
	/// </summary>
	internal static unsafe int DispatchJobError(DJobBase* job, dtsErrorInfo* info)
	{
		byte* p = (byte*)info;
		int count = *(int*)(p + 36);
		if (count <= 0)
		{
			return 0;
		}
		int i = count - 1;
		int code = (*(int**)(p + 8))[i];
		sbyte* msg = (*(sbyte***)(p + 12))[i];
		sbyte* arg1 = (*(sbyte***)(p + 16))[i];
		sbyte* arg2 = (*(sbyte***)(p + 20))[i];
		OnJobError(job, code, msg, arg1, arg2);
		return ShouldJobContinue(job, code, msg, arg1, arg2);
	}

	/// <summary>
	/// A job's handling of an engine message (HandleJobMessage): the OnJobMessage hook; 0, go on,
	/// the answer ShouldJobContinue gives (the code shows no field of dtsMessage to decide on).
	/// </summary>
	internal static unsafe int DispatchJobMessage(DJobBase* job, dtsMessage* msg)
	{
		OnJobMessage(job, msg);
		return 0;
	}

	/// <summary>
	/// A search job's handling of an engine message: the job's own (DispatchJobMessage). The search
	/// hooks (OnSearchHit) would need fields of dtsMessage the code does not show.
	/// </summary>
	internal static unsafe int DispatchSearchJobMessage(DSearchJob* job, dtsMessage* msg)
	{
		return DispatchJobMessage((DJobBase*)job, msg);
	}

	/// <summary>
	/// Body of a job thread (RunJobThreadEntry; pData is the DJobThread). The job's own run was a
	/// virtual call the port does not have, and the job kinds share one marker, so the thread
	/// cannot run it: the job's error record says so and the job ends failed; then OnJobFinished,
	/// and the thread's flags +5 and +4 are set as ExitJobThread sets them.
	/// </summary>
	internal static unsafe void RunJobThreadBody(void* pData)
	{
		DJobThread* thread = AsJobThread(pData);
		if (thread == null)
		{
			return;
		}
		DJobBase* job = AsJobBase((void*)*(int*)((byte*)thread + 12));
		if (job != null)
		{
			IntPtr text = Marshal.StringToHGlobalAnsi("A job cannot be run in a native job thread in this library");
			try
			{
				SetJobError(job, -1, (sbyte*)text.ToPointer(), null, null);
			}
			finally
			{
				Marshal.FreeHGlobal(text);
			}
			MarkJobCompleted(job, 1);
			OnJobFinished(job);
		}
		*((sbyte*)thread + 5) = 1;
		*((sbyte*)thread + 4) = 1;
	}

	/// <summary>
	/// Starts the thread of a DJobThread: a thread running RunJobThreadEntry with the block, whose
	/// handle (a stand-in handle, as CloseHandle, ResumeThread and SetThreadPriority take) goes to
	/// +8. initFlags is the thread creation flags word: with 4 (created suspended) the thread waits
	/// for ResumeThread.
	/// </summary>
	internal static unsafe void CreateJobThread(DJobThread* a, int initFlags)
	{
		IntPtr block = (IntPtr)a;
		Thread thread = new Thread(() => RunJobThreadEntry(block.ToPointer()));
		thread.IsBackground = true;
		*(int*)((byte*)a + 8) = (int)AddHandle(thread);
		if ((initFlags & 4) == 0)
		{
			thread.Start();
		}
	}

	/// <summary>
	/// Module initialization stages (InitializeModule): the default app domain
	/// (InitializePerProcess), this app domain's exit list, marked initialized so DomainUnload runs
	/// the exit callbacks once, the unload events; then the module counts as initialized
	/// (GetInitializedFlag).
	/// </summary>
	internal static unsafe void RunModuleInitStages(g.LanguageSupport* _This)
	{
		InitializeDefaultAppDomain(_This);
		_initatexit_app_domain();
		ResetProgressCount();
		WorkCount = 1;
		RegisterUnloadEvents(_This);
		ModuleInitialized = true;
	}

	/// <summary>
	/// Initializes the per-process part once: the per-process exit list that OnModuleExit runs,
	/// then ProcessInitialized, which OnModuleExit clears.
	/// </summary>
	internal static void InitializePerProcess()
	{
		if (!ProcessInitialized)
		{
			_initatexit_m();
			ProcessInitialized = true;
		}
	}

	/// <summary>
	/// Final uninitialization, when the last module of the domain unloads: the per-process exit
	/// (OnModuleExit: exit list, flags, _cexit when due); the module is no longer initialized.
	/// </summary>
	internal static unsafe void UninitializePerProcess()
	{
		OnModuleExit(null);
		ModuleInitialized = false;
	}

	/// <summary>
	/// True while a module startup has begun (InitializeModule counts it in InitializedModuleCount
	/// before the stages run); IsExecutingInheritedStartup pairs it with the per-process flag
	/// ProcessInitialized.
	/// </summary>
	internal static bool IsAnyModuleInitialized()
	{
		return InitializedModuleCount > 0;
	}

	/// <summary>
	/// True while native process attach runs (__scrt_native_dllmain_reason 1); no DllMain runs in
	/// this assembly, so it stays false.
	/// </summary>
	internal static bool IsProcessAttaching()
	{
		return __scrt_native_dllmain_reason == 1;
	}
}
