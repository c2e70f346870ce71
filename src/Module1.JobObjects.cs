/*
 * Raw-pointer helpers that read and write fixed byte offsets inside wrapper structs for search,
 * index, options, output and job-thread objects. A family of size-prefixed copy routines moves
 * data between native structs, and the options copiers then push each string field into the
 * wrapper's own string properties. Job, output and thread wrappers are recognized by a tag int,
 * checked before any message or error is dispatched to them. Search results keep cached state that
 * RefreshSearchResults resets after each handle change, and search-job flags are kept as both an
 * int and a short copy that every setter updates together.
 */
using System.Runtime.InteropServices;

internal partial class Module1
{
	internal static unsafe dtsUrlEncodeRequest* CopyUrlEncodeRequestTo(dtsUrlEncodeRequest* a,dtsUrlEncodeRequest* other){
	// 52 is the size used for whichever struct has a zero length field. The method returns a so
	// calls can be chained.
	CopyUrlEncodeRequest((dtsUrlEncodeRequest*)a,other,52);
	return a;
}

	internal static unsafe dtsAutoUpdateSearchItemRequest* CopyAutoUpdateSearchItemRequestTo(dtsAutoUpdateSearchItemRequest* a,dtsAutoUpdateSearchItemRequest* other){
	CopyAutoUpdateSearchItemRequest((dtsAutoUpdateSearchItemRequest*)a,other,29);
	return a;
}

	internal static unsafe void CopyIcuStatusTo(dtsIcuStatus* a,dtsIcuStatus* other){
	CopyIcuStatus((dtsIcuStatus*)a,other,20);
}

	internal static unsafe void CopyIndexJob(dtsIndexJob* dest,dtsIndexJob* source,int defaultSize){
	// The first int of each struct holds its byte length, and zero means the caller's default size
	// applies. The copy moves only the smaller of the two lengths. For example, if dest says 40
	// and source says 60, only 40 bytes move, so dest is never overrun. Afterwards dest's own
	// length is written back over the one copied from source.
	int _ctsLen=((*((int*)(dest+0)))==0)?defaultSize:(*((int*)(dest+0))),_srcLen=((*((int*)(source+0)))==0)?defaultSize:(*((int*)(source+0)));
	int len=(_ctsLen <= _srcLen)?_ctsLen:_srcLen;
	memmove((void*)dest,(void*)source,(uint)len);
	*((int*)(dest+0))=_ctsLen;
}

	internal static unsafe void CopySearchJob(dtsSearchJob* dest,dtsSearchJob* source,int defaultSize){
	int _ctsLen=((*((int*)(dest+0)))==0)?defaultSize:(*((int*)(dest+0))),_srcLen=((*((int*)(source+0)))==0)?defaultSize:(*((int*)(source+0)));
	int len=(_ctsLen <= _srcLen)?_ctsLen:_srcLen;
	memmove((void*)dest,(void*)source,(uint)len);
	*((int*)(dest+0))=_ctsLen;
}

	internal static unsafe void CopyOptions(dtsOptions* dest,dtsOptions* source,int defaultSize){
	int _ctsLen=((*((int*)(dest+0)))==0)?defaultSize:(*((int*)(dest+0))),_srcLen=((*((int*)(source+0)))==0)?defaultSize:(*((int*)(source+0)));
	int len=(_ctsLen <= _srcLen)?_ctsLen:_srcLen;
	memmove((void*)dest,(void*)source,(uint)len);
	*((int*)(dest+0))=_ctsLen;
}

	internal static unsafe void CopyOptions2(dtsOptions2* dest,dtsOptions2* source,int defaultSize){
	int _ctsLen=((*((int*)(dest+0)))==0)?defaultSize:(*((int*)(dest+0))),_srcLen=((*((int*)(source+0)))==0)?defaultSize:(*((int*)(source+0)));
	int len=(_ctsLen <= _srcLen)?_ctsLen:_srcLen;
	memmove((void*)dest,(void*)source,(uint)len);
	*((int*)(dest+0))=_ctsLen;
}

	internal static unsafe void CopyIndexProgressInfo(dtsIndexProgressInfo* dest,dtsIndexProgressInfo* source,int defaultSize){
	// Same size-aware copy, but this struct keeps its length int at byte 220 rather than at the
	// start.
	int _ctsLen=((*((int*)((byte*)dest+220)))==0)?defaultSize:(*((int*)((byte*)dest+220))),_srcLen=((*((int*)((byte*)source+220)))==0)?defaultSize:(*((int*)((byte*)source+220)));
	int len=(_ctsLen <= _srcLen)?_ctsLen:_srcLen;
	memmove((void*)dest,(void*)source,(uint)len);
	*((int*)((byte*)dest+220))=_ctsLen;
}

	internal static unsafe void CopySearchResultsItem(dtsSearchResultsItem* dest,dtsSearchResultsItem* source,int defaultSize){
	int _ctsLen=((*((int*)(dest+0)))==0)?defaultSize:(*((int*)(dest+0))),_srcLen=((*((int*)(source+0)))==0)?defaultSize:(*((int*)(source+0)));
	int len=(_ctsLen <= _srcLen)?_ctsLen:_srcLen;
	memmove((void*)dest,(void*)source,(uint)len);
	*((int*)(dest+0))=_ctsLen;
}

	internal static unsafe void CopyExtractionOptions(dtsExtractionOptions* dest,dtsExtractionOptions* source,int defaultSize){
	int _ctsLen=((*((int*)(dest+0)))==0)?defaultSize:(*((int*)(dest+0))),_srcLen=((*((int*)(source+0)))==0)?defaultSize:(*((int*)(source+0)));
	int len=(_ctsLen <= _srcLen)?_ctsLen:_srcLen;
	memmove((void*)dest,(void*)source,(uint)len);
	*((int*)(dest+0))=_ctsLen;
}

	internal static unsafe void CopyOutputInfo(dtsOutputInfo* dest,dtsOutputInfo* source,int defaultSize){
	int _ctsLen=((*((int*)(dest+0)))==0)?defaultSize:(*((int*)(dest+0))),_srcLen=((*((int*)(source+0)))==0)?defaultSize:(*((int*)(source+0)));
	int len=(_ctsLen <= _srcLen)?_ctsLen:_srcLen;
	memmove((void*)dest,(void*)source,(uint)len);
	*((int*)(dest+0))=_ctsLen;
}

	internal static unsafe void CopySearchReportJob(dtsSearchReportJob* dest,dtsSearchReportJob* source,int defaultSize){
	int _ctsLen=((*((int*)(dest+0)))==0)?defaultSize:(*((int*)(dest+0))),_srcLen=((*((int*)(source+0)))==0)?defaultSize:(*((int*)(source+0)));
	int len=(_ctsLen <= _srcLen)?_ctsLen:_srcLen;
	memmove((void*)dest,(void*)source,(uint)len);
	*((int*)(dest+0))=_ctsLen;
}

	internal static unsafe void CopyCrashHandlerInfo(dtsCrashHandlerInfo* dest,dtsCrashHandlerInfo* source,int defaultSize){
	int _ctsLen=((*((int*)(dest+0)))==0)?defaultSize:(*((int*)(dest+0))),_srcLen=((*((int*)(source+0)))==0)?defaultSize:(*((int*)(source+0)));
	int len=(_ctsLen <= _srcLen)?_ctsLen:_srcLen;
	memmove((void*)dest,(void*)source,(uint)len);
	*((int*)(dest+0))=_ctsLen;
}

	internal static unsafe void CopyIndexInfo(dtsIndexInfo* dest,dtsIndexInfo* source,int defaultSize){
	int _ctsLen=((*((int*)(dest+0)))==0)?defaultSize:(*((int*)(dest+0))),_srcLen=((*((int*)(source+0)))==0)?defaultSize:(*((int*)(source+0)));
	int len=(_ctsLen <= _srcLen)?_ctsLen:_srcLen;
	memmove((void*)dest,(void*)source,(uint)len);
	*((int*)(dest+0))=_ctsLen;
}

	internal static unsafe void CopySearchProgressInfo(dtsSearchProgressInfo* dest,dtsSearchProgressInfo* source,int defaultSize){
	int _ctsLen=((*((int*)(dest+0)))==0)?defaultSize:(*((int*)(dest+0))),_srcLen=((*((int*)(source+0)))==0)?defaultSize:(*((int*)(source+0)));
	int len=(_ctsLen <= _srcLen)?_ctsLen:_srcLen;
	memmove((void*)dest,(void*)source,(uint)len);
	*((int*)(dest+0))=_ctsLen;
}

	internal static unsafe void CopyUrlEncodeRequest(dtsUrlEncodeRequest* dest,dtsUrlEncodeRequest* source,int defaultSize){
	int _ctsLen=((*((int*)(dest+0)))==0)?defaultSize:(*((int*)(dest+0))),_srcLen=((*((int*)(source+0)))==0)?defaultSize:(*((int*)(source+0)));
	int len=(_ctsLen <= _srcLen)?_ctsLen:_srcLen;
	memmove((void*)dest,(void*)source,(uint)len);
	*((int*)(dest+0))=_ctsLen;
}

	internal static unsafe void CopyAutoUpdateSearchItemRequest(dtsAutoUpdateSearchItemRequest* dest,dtsAutoUpdateSearchItemRequest* source,int defaultSize){
	int _ctsLen=((*((int*)(dest+0)))==0)?defaultSize:(*((int*)(dest+0))),_srcLen=((*((int*)(source+0)))==0)?defaultSize:(*((int*)(source+0)));
	int len=(_ctsLen <= _srcLen)?_ctsLen:_srcLen;
	memmove((void*)dest,(void*)source,(uint)len);
	*((int*)(dest+0))=_ctsLen;
}

	internal static unsafe void CopyIcuStatus(dtsIcuStatus* dest,dtsIcuStatus* source,int defaultSize){
	int _ctsLen=((*((int*)(dest+0)))==0)?defaultSize:(*((int*)(dest+0))),_srcLen=((*((int*)(source+0)))==0)?defaultSize:(*((int*)(source+0)));
	int len=(_ctsLen <= _srcLen)?_ctsLen:_srcLen;
	memmove((void*)dest,(void*)source,(uint)len);
	*((int*)(dest+0))=_ctsLen;
}

	internal static unsafe void ResetErrorInfo(dtsErrorInfo* a){
	*((int*)((byte*)a+36))=0;
	*((int*)((byte*)a+40))=0;
	*((int*)((byte*)a+44))=0;
}

	internal static unsafe dtsHitLocation* ResetHitLocation(dtsHitLocation* a){
	*((int*)((byte*)a+0))=0;
	*((int*)((byte*)a+4))=0;
	*((int*)((byte*)a+8))=0;
	*((int*)((byte*)a+12))=0;
	return a;
}

	/// <summary>
	/// Copies the terminated string t into s, writing at most len-1 characters plus a terminator.
	/// Example: with len=4 and t="abcdef", a, b and c are written, then --len reaches 0 and s[3]
	/// gets the terminator, giving "abc". If t is empty or len is 1 or less, only the terminator is
	/// written. If t is null, s is cleared only when len&gt;0.
	/// </summary>
	internal static unsafe void dtsStrCopy(sbyte*s,sbyte*t,int len){
	sbyte c;
	if(t!=null){
		if(s!=null){
		sbyte *p=s; sbyte c1;
		if((c=*(t))!=0){
			// off lets one pointer, p, walk both strings: p+off always addresses the source byte
			// matching p's place in s.
			int off=(int)(t-s);
			while(--len>0){
				*p=c;
				p++;
				c1=*(p+off);
				c=c1;
				if(c==0) break;
			}
		}
		*(p)=0;
		}
	}
	else
		if(s!=null && (len > 0)) *(s)=0;
}

	internal static unsafe void CopyOptionsFrom(DOptions* a,dtsOptions* other){
	// The raw block is copied first, and then each string field of the source is pushed into its
	// own string property of the wrapper. The properties sit 32 bytes apart, from byte 6988
	// upward, and are not set in offset order.
	CopyOptions((dtsOptions*)a,other);
	SetPropertyValueAndRefresh((DStringProperty*)((byte*)a+6988),(sbyte*)((byte*)other+268));
	SetPropertyValueAndRefresh((DStringProperty*)((byte*)a+7020),(sbyte*)((byte*)other+1296));
	SetPropertyValueAndRefresh((DStringProperty*)((byte*)a+7052),(sbyte*)((byte*)other+784));
	SetPropertyValueAndRefresh((DStringProperty*)((byte*)a+7084),(sbyte*)((byte*)other+1820));
	SetPropertyValueAndRefresh((DStringProperty*)((byte*)a+7116),(sbyte*)((byte*)other+8));
	SetPropertyValueAndRefresh((DStringProperty*)((byte*)a+7244),(sbyte*)((byte*)other+3880));
	SetPropertyValueAndRefresh((DStringProperty*)((byte*)a+7276),(sbyte*)((byte*)other+4392));
	SetPropertyValueAndRefresh((DStringProperty*)((byte*)a+7340),(sbyte*)((byte*)other+4904));
	SetPropertyValueAndRefresh((DStringProperty*)((byte*)a+7308),(sbyte*)((byte*)other+5416));
	SetPropertyValueAndRefresh((DStringProperty*)((byte*)a+7212),(sbyte*)((byte*)other+3360));
	SetPropertyValueAndRefresh((DStringProperty*)((byte*)a+7148),(sbyte*)((byte*)other+2336));
	SetPropertyValueAndRefresh((DStringProperty*)((byte*)a+7180),(sbyte*)((byte*)other+2848));
	SetPropertyValueAndRefresh((DStringProperty*)((byte*)a+7372),(sbyte*)((byte*)other+5948));
	SetPropertyValueAndRefresh((DStringProperty*)((byte*)a+7404),(sbyte*)((byte*)other+6752));
}

	internal static unsafe int GetOptionsFlags(DOptions* a){
	// The flags int sits at byte 264 in both DOptions and DOptions2, so this getter and
	// GetOptions2Flags read the same place.
	return *((int*)((byte*)a+264));
}

	internal static unsafe void SetOptionsFlags(DOptions* a,int v){
	*((int*)((byte*)a+264))=v;
}

	internal static unsafe void CopyOptions2From(DOptions2* a,dtsOptions* other){
	// Uses the same source string offsets as CopyOptionsFrom, aimed at the DOptions2 property
	// block from byte 908. Unlike CopyOptionsFrom, the raw copy comes after the properties are
	// set.
	SetPropertyValueAndRefresh((DStringProperty*)((byte*)a+908),(sbyte*)((byte*)other+268));
	SetPropertyValueAndRefresh((DStringProperty*)((byte*)a+940),(sbyte*)((byte*)other+1296));
	SetPropertyValueAndRefresh((DStringProperty*)((byte*)a+972),(sbyte*)((byte*)other+784));
	SetPropertyValueAndRefresh((DStringProperty*)((byte*)a+1004),(sbyte*)((byte*)other+1820));
	SetPropertyValueAndRefresh((DStringProperty*)((byte*)a+1036),(sbyte*)((byte*)other+8));
	SetPropertyValueAndRefresh((DStringProperty*)((byte*)a+1164),(sbyte*)((byte*)other+3880));
	SetPropertyValueAndRefresh((DStringProperty*)((byte*)a+1196),(sbyte*)((byte*)other+4392));
	SetPropertyValueAndRefresh((DStringProperty*)((byte*)a+1260),(sbyte*)((byte*)other+4904));
	SetPropertyValueAndRefresh((DStringProperty*)((byte*)a+1228),(sbyte*)((byte*)other+5416));
	SetPropertyValueAndRefresh((DStringProperty*)((byte*)a+1132),(sbyte*)((byte*)other+3360));
	SetPropertyValueAndRefresh((DStringProperty*)((byte*)a+1068),(sbyte*)((byte*)other+2336));
	SetPropertyValueAndRefresh((DStringProperty*)((byte*)a+1100),(sbyte*)((byte*)other+2848));
	SetPropertyValueAndRefresh((DStringProperty*)((byte*)a+1292),(sbyte*)((byte*)other+5948));
	SetPropertyValueAndRefresh((DStringProperty*)((byte*)a+1324),(sbyte*)((byte*)other+6752));
	CopyOptionsToV2((dtsOptions2*)a,other);
}

	internal static unsafe int GetOptions2Flags(DOptions2* a){
	return *((int*)((byte*)a+264));
}

	internal static unsafe void SetOptions2Flags(DOptions2* a,int v){
	*((int*)((byte*)a+264))=v;
}

	internal static unsafe DJobBase* AsJobBase(void*pData){
	// A pointer is accepted as a job only if the int at byte 4 holds the job tag value. Anything
	// else, null included, gives null, so callers can pass unchecked data.
	return(pData!=null) && (*((int*)((byte*)pData+4))==1126240820) ? (DJobBase*)pData : null;
}

	internal static unsafe int GetErrorJobResult(dtsErrorInfo* pErrorInfo){
	if(pErrorInfo==null) return 0;
	DJobBase *pJob;
	int err;
	void *pData;
	
	// The int at byte 4 of the error info is read as a pointer to the job that raised the error.
	// It is dispatched only when it passes the tag check, and 0 is returned otherwise.
	pData=(void*)(*((int*)((byte*)pErrorInfo+4)));
	pJob=(AsJobBase(pData));
	err=0;
	if(pJob!=null) err=DispatchJobError(pJob,pErrorInfo);
	return err;
}

	internal static unsafe void SetJobParent(DJobBase* a,DJobBase* parent){
	*((int*)((byte*)a+140))=(int)parent;
}

	internal static unsafe int HandleJobMessage(void*pData,dtsMessage* msg){
	DJobBase*pJob;
	int err;
	// Data that is not a tagged job is ignored, and the method returns 0.
	pJob=(AsJobBase(pData));
	err=0;
	if(pJob!=null) err=DispatchJobMessage(pJob,msg);
	return err;
}

	internal static unsafe void MarkJobCompleted(DJobBase* a,int aFailed){
	*((int*)((byte*)a+96))=0;
	*((int*)((byte*)a+100))=1;
	*((int*)((byte*)a+92))=aFailed;
}

	internal static unsafe int IsJobRunning(DJobBase* a){
	return *((int*)((byte*)a+96));
}

	internal static int ReturnOne(){
	return 1;
}

	internal static unsafe void GetJobErrorText(DJobBase* a,DString* dest){
	// The job's error info is embedded at byte 8, and 65536 is passed with it to the formatter.
	FormatErrorInfoText((DString*)dest,(dtsErrorInfo*)((byte*)a+8),65536);
}

	internal static unsafe void RefreshSearchResults(DSearchResults* a){
	*((int*)((byte*)a+484))=0;
	uint p;
	if((p=(uint)(*((int*)((byte*)a+4))))!=0){
		dtsSR_GetSearchRequest((void*)p,(sbyte*)*((int*)((byte*)a+508)),*((int*)((byte*)a+504)));
		SetPropertyValueAndRefresh((DStringProperty*)((byte*)a+452),(sbyte*)(*((int*)((byte*)a+508))));
		*((int*)((byte*)a+24))=0;
		RefreshSearchResultCounts((dtsSearchResults*)a,0);
	}
	*((int*)((byte*)a+488))=-1;
	*((sbyte*)a+516)=(sbyte)0;
	*((sbyte*)a+517)=(sbyte)0;
	*((int*)((byte*)a+492))=clock();
}

	/// <summary>
	/// Copies the other's results handle before freeing this object's, so an object can be
	/// assigned to itself.
	/// </summary>
	internal static unsafe DSearchResults* AssignSearchResults(DSearchResults* a,DSearchResults* other){
	void* old=(void*)*((int*)((byte*)a+4));
	*((int*)((byte*)a+4))=(int)dtsSR_Copy((void*)*((int*)((byte*)other+4)));
	dtsSR_Free(old);
	// The refresh rebuilds every cached value from the new handle.
	RefreshSearchResults(a);
	return a;
}

	internal static unsafe void GetPdfHighlightFileName(DSearchResults* a,DString* dest){
	void *p;
	// The item index comes from byte 488, which RefreshSearchResults resets to -1.
	int n=*((int*)((byte*)a+488));
	p=dtsSR_MakePdfWebHighlightFile((void*)*((int*)((byte*)a+4)),n,(sbyte*)0);
	AssignFromStringHandle(dest,p,1);
}

	internal static unsafe void GetSearchSelections(DSearchResults* a,DIntArray* dest){
	void*p=dtsSR_GetSelections((void*)*((int*)((byte*)a+4)));
	// With no selections, dest is emptied rather than left holding old values.
	if(p!=null) AssignFromIntArrayHandle(dest,p,1);
	else FreeIntBuffer((IntBuffer*)dest);
}

	internal static unsafe void EnsureSearchFieldsLoaded(DSearchResults* a){
	// The field block is loaded at most once per refresh, and byte 517 marks it as loaded.
	if(*((byte*)a+517)==0){
		AssignStringBlock((DStringSet*)((byte*)a+520),*((sbyte**)((byte*)a+207)),-1);
		*((sbyte*)a+517)=(sbyte)1;
	}
}

	/// <summary>
	/// Returns 0 and sets dest when the field is found, and -1 otherwise. The sets hold name and
	/// value pairs, so the value is the entry after the matched name (n+1).
	/// </summary>
	internal static unsafe int GetSearchResultField(DSearchResults* a,sbyte*fieldName,DString* dest){
	int n;
	DSearchResults*pr;
	// Names starting with character code 95 are looked up in the document-info set at byte 556.
	// All other names use a case-insensitive search in the field block at byte 520.
	if(*(fieldName)==95){
		EnsureDocInfoLoaded(a);
		n=FindStringSetIndex((DStringSetProperty*)((byte*)a+556),fieldName);
		if(n> -1){
			AssignString(dest,GetStringAt((DStringSet*)((byte*)a+556),n+1));
			return 0;
		}
		return-1;
	}
	// Same lazy load as EnsureSearchFieldsLoaded, done inline.
	if(*((byte*)a+517)==0){
		AssignStringBlock((DStringSet*)((byte*)a+520),*((sbyte**)((byte*)a+207)),-1);
		*((sbyte*)a+517)=(sbyte)1;
	}
	pr=(DSearchResults*)((byte*)a+520);
	n=IndexOfIgnoreCase((DStringSet*)pr,fieldName);
	if(n> -1){
		AssignString(dest,GetStringAt((DStringSet*)pr,n+1));
		return 0;
	}
	return-1;
}

	internal static unsafe sbyte* GetSearchItemTitle(dtsSearchResultsItem* item,int fPdfTitleAsName,int fHtmlTitleAsName){
	return GetDisplayName(item,fPdfTitleAsName,fHtmlTitleAsName);
}

	internal static unsafe void SetSearchJobFlag(DSearchJob* a,int flag,int value){
	// The flags int at byte 3670 has a 16-bit copy at byte 3662. Every setter rewrites that copy,
	// so bits above 15 never reach it.
	if(value!=0) *((int*)((byte*)a+3670))|=flag;
	else *((int*)((byte*)a+3670))&=~flag;
	*((short*)((byte*)a+3662))=(short)(*((int*)((byte*)a+3670)));
}

	internal static unsafe void SetSearchJobFlags(DSearchJob* a,int flags){
	*((int*)((byte*)a+3670))=flags;
	*((short*)((byte*)a+3662))=(short)flags;
}

	internal static unsafe void ClearSearchJobFlags(DSearchJob* a){
	*((int*)((byte*)a+3670))=0;
	*((short*)((byte*)a+3662))=(short)0;
}

	internal static unsafe void SetSearchJobFuzziness(DSearchJob* a,int fuzziness){
	// Bit 1 is set only for a positive fuzziness. The level itself goes to the short at byte 3664,
	// so fuzziness 3 sets bit 1 and stores 3, and 0 clears both.
	if(fuzziness>0) *((int*)((byte*)a+3670))|=1;
	else *((int*)((byte*)a+3670))&=~1;
	*((short*)((byte*)a+3662))=(short)(*((int*)((byte*)a+3670)));
	*((short*)((byte*)a+3664))=(short)(fuzziness);
}

	internal static unsafe void SetSearchJobOptionTwo(DSearchJob* a,int v){
	if(v!=0) *((int*)((byte*)a+3670))|=2;
	else *((int*)((byte*)a+3670))&=~2;
	*((short*)((byte*)a+3662))=(short)(*((int*)((byte*)a+3670)));
}

	internal static unsafe void SetSearchJobOptionFour(DSearchJob* a,int v){
	if(v!=0) *((int*)((byte*)a+3670))|=4;
	else *((int*)((byte*)a+3670))&=~4;
	*((short*)((byte*)a+3662))=(short)(*((int*)((byte*)a+3670)));
}

	internal static unsafe void SetSearchJobMaxFiles(DSearchJob* a,int aMaxFiles){
	// Negative values become 0. The short at byte 3658 holds the count only below 32767, and the
	// int at byte 3682 always holds it. So 100 is stored in both fields, while 50000 leaves the
	// short at 0 and the int at 50000.
	if(aMaxFiles<0) aMaxFiles=0;
	if(aMaxFiles<32767) *((short*)((byte*)a+3658))=(short)aMaxFiles;
	else *((short*)((byte*)a+3658))=(short)0;
	*((int*)((byte*)a+3682))=aMaxFiles;
}

	internal static unsafe int GetSearchJobMaxFiles(DSearchJob* a){
	int m=*((int*)((byte*)a+3682));
	// The int field wins whenever it is nonzero, and the short is a fallback for when it is zero.
	return m!=0 ? m : *((short*)((byte*)a+3658));
}

	internal static unsafe void SetSearchJobSynonymFlags(DSearchJob* a,int v,int fWordNet,int fUserSynonyms,int fWordNetRelated){
	// Bit order differs from parameter order: v sets 16, fWordNet 64, fWordNetRelated 128 and
	// fUserSynonyms 32.
	if(v!=0) *((int*)((byte*)a+3670))|=16;
	else *((int*)((byte*)a+3670))&=~16;
	*((short*)((byte*)a+3662))=(short)(*((int*)((byte*)a+3670)));
	if(fWordNet!=0) *((int*)((byte*)a+3670))|=64;
	else *((int*)((byte*)a+3670))&=~64;
	*((short*)((byte*)a+3662))=(short)(*((int*)((byte*)a+3670)));
	if(fWordNetRelated!=0) *((int*)((byte*)a+3670))|=128;
	else *((int*)((byte*)a+3670))&=~128;
	*((short*)((byte*)a+3662))=(short)(*((int*)((byte*)a+3670)));
	if(fUserSynonyms!=0) *((int*)((byte*)a+3670))|=32;
	else *((int*)((byte*)a+3670))&=~32;
	*((short*)((byte*)a+3662))=(short)(*((int*)((byte*)a+3670)));
}

	internal static unsafe void SetSearchJobOptionEight(DSearchJob* a,int v){
	if(v!=0) *((int*)((byte*)a+3670))|=8;
	else *((int*)((byte*)a+3670))&=~8;
	*((short*)((byte*)a+3662))=(short)(*((int*)((byte*)a+3670)));
}

	internal static unsafe void SetIndexMergeTarget(DIndexMergeJob* a,int iTarget,int fShouldClear){
	*((int*)((byte*)a+224))=iTarget;
	*((int*)((byte*)a+232))=fShouldClear;
}

	internal static unsafe void RunIndexMergeJob(DIndexMergeJob* a){
	// The merge runs on the calling thread between MarkJobRunning and the inline completion below.
	// The completion writes the same fields as MarkJobCompleted, with the failure value taken from
	// byte 236.
	MarkJobRunning((DJobBase*)a);
	dtssMergeIndexes((dtsIndexMergeJob*)((byte*)a+184));
	*((int*)((byte*)a+96))=0;
	*((int*)((byte*)a+100))=1;
	*((int*)((byte*)a+92))=*((int*)((byte*)a+236));
}

	internal static unsafe void RunIndexVerifyJob(DIndexVerifyJob* a){
	// Same pattern as RunIndexMergeJob, with the failure value taken from byte 216.
	MarkJobRunning((DJobBase*)a);
	dtssVerifyIndex((dtsIndexVerifyJob*)((byte*)a+176));
	*((int*)((byte*)a+96))=0;
	*((int*)((byte*)a+100))=1;
	*((int*)((byte*)a+92))=*((int*)((byte*)a+216));
}

	internal static unsafe void ResetOutputBase(DOutputBase* a){
	// The embedded output info at byte 420 is reinitialized before the shared job state is reset.
	InitOutputInfo((dtsOutputInfo*)((byte*)a+420));
	ResetJobState((DJobBase*)a);
}

	/// <summary>
	/// Output mode at byte 556: any nonzero value installs the callback and its context. A
	/// non-blank value at byte 380 forces mode 0 first, which overrides SetOutputMaxLength and
	/// SetOutputToCallback.
	/// </summary>
	internal static unsafe void UpdateOutputLimits(DOutputBase* a){
	if(!strIsBlank(*((sbyte**)((byte*)a+380))))
		*((int*)((byte*)a+556))=0;
	int m=*((int*)((byte*)a+556)),bufLen;
	if(m!=0){
		*((int*)((byte*)a+436))=WriteOutputCallbackPtr;
		*((int*)((byte*)a+440))=(int)a;
	}
	if(m==1){
		// In mode 1 the buffer at byte 400 reserves the requested length capped at 65536, or 65536
		// when none is given. So 1000 reserves 1000, while 100000 or 0 reserves 65536. Mode 2
		// installs the callback but reserves nothing.
		if((bufLen=*((int*)((byte*)a+560)))>0) Reserve((DString*)((byte*)a+400),(bufLen > 65536)?65536 : bufLen);
		else Reserve((DString*)((byte*)a+400),65536);
	}
}

	internal static unsafe void SetOutputToCallback(DOutputBase* a){
	*((int*)((byte*)a+556))=2;
	UpdateOutputLimits(a);
}

	internal static unsafe void SetOutputMaxLength(DOutputBase* a,int aMaxLen){
	*((int*)((byte*)a+560))=aMaxLen;
	*((int*)((byte*)a+556))=1;
	*((long*)((byte*)a+480))=aMaxLen;
	UpdateOutputLimits(a);
}

	internal static unsafe void SetOutputFormat(DOutputBase* a,int fmtId){
	*((int*)((byte*)a+444))=fmtId;
}

	internal static unsafe DOutputBase* AsOutputBase(void*pData){
	return((pData)!=null && (*((int*)((byte*)pData+4))==1126240820))?(DOutputBase*)pData:null;
}

	internal static unsafe void SetConvertHitsPrimary(DFileConvertJob* a,int*hits,int ct){
	// The old hits are discarded first, so a ct of zero or less leaves the list empty. The hits
	// are then recomputed in either case.
	FreeIntBuffer((IntBuffer*)((byte*)a+3208));
	if(0<ct){
		int*p=hits;
		for(int i=ct;i>0;i--){
			AddIntBufferValue((IntBuffer*)((byte*)a+3208),p);
			p ++;
		}
	}
	UpdateConvertJobHits(a);
}

	internal static unsafe void SetConvertHitsSecondary(DFileConvertJob* a,int*hits,int ct){
	// Same as SetConvertHitsPrimary, for the buffer at byte 3228.
	FreeIntBuffer((IntBuffer*)((byte*)a+3228));
	if(0<ct){
		int*p=hits;
		for(int i=ct;i>0;i--){
			AddIntBufferValue((IntBuffer*)((byte*)a+3228),p);
			p ++;
		}
	}
	UpdateConvertJobHits(a);
}

	internal static unsafe void ConvertTextFile(DFileConvertJob* a,sbyte*text,sbyte*aFn,int aTypeId){
	sbyte*p=text;
	// The length is found by scanning to the terminator, so "abc" gives 3 and an empty string
	// gives 0.
	if(*(text)!=0)do
		p++;
	while(*(p)!=0);
	int aTextLen=((int)(p-text));
	SetConvertJobText((DFileConvertJob*)a,text,aTextLen,aFn,aTypeId);
}

	internal static unsafe void InitSearchReportOutput(DSearchReportJob* a){
	UpdateOutputLimits((DOutputBase*)a);
	*((int*)((byte*)a+764))=(int)((byte*)a+420);
}

	internal static unsafe void SetSearchReportCount(DSearchReportJob* a,int n,int fExact){
	// Modes 1, 2 and 8 exclude each other. This one clears 1 and 8, sets 2, and adds 16 when
	// fExact is nonzero. The count at byte 772 is shared with SetSearchReportFirstN.
	int f=((*((int*)((byte*)a+768)))&~(1+8))|2;
	*((int*)((byte*)a+768))=f;
	if(fExact!=0) *((int*)((byte*)a+768))=f|16;
	*((int*)((byte*)a+772))=n;
}

	internal static unsafe void SetSearchReportModeFlag(DSearchReportJob* a){
	*((int*)((byte*)a+768))=((*((int*)((byte*)a+768)))&~(1+2))|8;
}

	internal static unsafe void SetSearchReportFirstN(DSearchReportJob* a,int n){
	*((int*)((byte*)a+768))=((*((int*)((byte*)a+768)))&~(2+8))|1;
	*((int*)((byte*)a+772))=n;
}

	internal static unsafe void SetSearchReportAllItems(DSearchReportJob* a){
	*((int*)((byte*)a+768))=(*((int*)((byte*)a+768)))|4;
}

	internal static unsafe void MarkSearchReportRange(DSearchReportJob* a,int nFirst,int nLast){
	*((int*)((byte*)a+768))=((*((int*)((byte*)a+768)))&~4);
	int n=nFirst;
	if(nFirst<=nLast)do
		SetBitVectorBit((DBitVector*)((byte*)a+876),n);
	while((++n)<=nLast);
}

	internal static unsafe void SetConvertPathModeBasic(DConvertPathRequest* a){
	*((int*)((byte*)a+104))=48;
	RunConvertPath((DConvertPathRequest*)a);
}

	internal static unsafe void SetConvertPathSiteRegistry(DConvertPathRequest* a,int siteId,[MarshalAs(UnmanagedType.U1)] bool readFromRegistry){
	*((int*)((byte*)a+104))=2;
	// Reading from the registry adds 64 to the mode, turning 2 into 66, just as
	// SetConvertPathSiteDirect turns 1 into 65.
	if(readFromRegistry) *((int*)((byte*)a+104))=66;
	*((int*)((byte*)a+120))=siteId;
	RunConvertPath((DConvertPathRequest*)a);
}

	internal static unsafe void SetConvertPathSiteDirect(DConvertPathRequest* a,int siteId,[MarshalAs(UnmanagedType.U1)] bool readFromRegistry){
	*((int*)((byte*)a+104))=1;
	if(readFromRegistry) *((int*)((byte*)a+104))=65;
	*((int*)((byte*)a+120))=siteId;
	RunConvertPath((DConvertPathRequest*)a);
}

	internal static unsafe void SetConvertPathModeExtended(DConvertPathRequest* a){
	*((int*)((byte*)a+104))=8;
	RunConvertPath((DConvertPathRequest*)a);
}

	internal static unsafe DJobThread* InitJobThread(DJobThread* a,DJobBase*aJob){
	*((int*)((byte*)a+0))=1986483269;
	*((sbyte*)a+4)=(sbyte)0;
	*((sbyte*)a+5)=(sbyte)0;
	*((sbyte*)a+6)=(sbyte)0;
	*((int*)((byte*)a+12))=(int)aJob;
	*((int*)((byte*)a+8))=0;
	return a;
}

	internal static unsafe void DisposeJobThread(DJobThread* a){
	uint p;
	if((p=(uint)(*((int*)((byte*)a+8))))!=0){
		*((int*)((byte*)a+8))=0;
		CloseHandle((void*)p);
	}
	*((int*)((byte*)a+0))=0;
}

	internal static unsafe DJobThread* AsJobThread(void*pData){
	return((pData)!=null && (*((int*)pData)==1986483269))?(DJobThread*)pData:null;
}

	internal static unsafe void ExitJobThread(DJobThread* a){
	// The flags are set before _endthreadex, because that call ends the calling thread.
	*((sbyte*)a+5)=(sbyte)1;
	*((sbyte*)a+4)=(sbyte)1;
	_endthreadex(0u);
}

	internal static unsafe uint RunJobThreadEntry(void*pData){
	RunJobThreadBody(pData);
	// The thread's exit code is always 0.
	return 0u;
}

	internal static unsafe void ReleaseJobThreadHandle(DJobThread* a){
	// Closes the handle like DisposeJobThread but keeps the tag, so the object is still recognized
	// as a job thread.
	uint p;
	if((p=(uint)(*((int*)((byte*)a+8))))!=0){
		*((int*)((byte*)a+8))=0;
		CloseHandle((void*)p);
	}
}

	internal static unsafe void StartJobThread(DJobThread* a){
	CreateJobThread((DJobThread*)a,0);
}

	internal static unsafe DCrashHandlerInfo* CopyCrashHandlerInfoTo(DCrashHandlerInfo* a,dtsCrashHandlerInfo* other){
	// Returns a so calls can be chained.
	CopyCrashHandlerInfo((DCrashHandlerInfo*)a,(dtsCrashHandlerInfo*)other);
	return a;
}
}
