/*
 * Reads and writes fixed-layout native records through raw byte offsets. It clears records, copies
 * them, writes bounded null-terminated strings into fixed fields, and keeps 64-bit sizes alongside
 * 32-bit fallbacks. It also looks after HTTP readers and WinHTTP sessions, runs a clock-based
 * timer, and resets a writer made of a memory part and a temp-file part. Many record copies share
 * one rule: a size word inside each record sets how many bytes memmove copies, the smaller of the
 * two sizes wins, and the destination keeps its own size word. Size getters prefer a 64-bit field
 * and fall back to a 32-bit one, and setters store 0 in the 32-bit field when the value does not
 * fit.
 */
using System.Runtime.InteropServices;

	internal unsafe partial class Module1
	{
		/// <summary>
		/// Zeroes only the three ints at offsets 36, 40 and 44; the bytes before offset 36 keep
		/// their values.
		/// </summary>
		internal unsafe static void ClearErrorInfo(dtsErrorInfo* info)
		{
			*(int*)((byte*)info + 36) = 0;
			*(int*)((byte*)info + 40) = 0;
			*(int*)((byte*)info + 44) = 0;
		}

		/// <summary>
		/// Zeroes the first 16 bytes as four ints and returns the same pointer, so a call can sit
		/// inside an expression.
		/// </summary>
		internal unsafe static dtsHitLocation* InitHitLocation(dtsHitLocation* location)
		{
			*(int*)location = 0;
			*(int*)((byte*)location + 4) = 0;
			*(int*)((byte*)location + 8) = 0;
			*(int*)((byte*)location + 12) = 0;
			return location;
		}

		/// <summary>
		/// Copies null-terminated t into s, writing at most len-1 characters and then a terminator.
		/// Example with len 3 and t "abcd": 'a' and 'b' are copied, then remaining is 1, the loop
		/// stops, and s holds "ab". A null t writes an empty string into s only when len is
		/// positive; a null s writes nothing.
		/// </summary>
		internal unsafe static void CopyString(sbyte* s, sbyte* t, int len)
		{
			if (t != null)
			{
				if (s != null)
				{
					sbyte* src = t;
					sbyte ch = *src;
					if (ch != 0)
					{
						do
						{
							int remaining = len;
							len--;
							// remaining holds len from before the decrement, so the loop stops
							// while one byte is still free for the terminator.
							if (remaining <= 1)
							{
								break;
							}
							*s = ch;
							s++;
							src++;
							ch = *src;
						}
						while (ch != 0);
					}
					*s = 0;
				}
			}
			else if (s != null && len > 0)
			{
				*s = 0;
			}
		}

		/// <summary>
		/// Fixed 21-byte copy; memmove keeps the result correct even if the two records overlap.
		/// </summary>
		internal unsafe static dtsBookMark* AssignBookMark(dtsBookMark* target, dtsBookMark* other)
		{
			Module1.memmove((void*)target, (void*)other, 21u);
			return target;
		}

		/// <summary>
		/// Copies other's length and data bytes into the buffer that target points to at offset 8,
		/// clamped to target's capacity at offset 4. Target's buffer pointer and capacity stay its
		/// own. Example: capacity 10 and source length 25 copy 10 bytes and set the length to 10.
		/// </summary>
		internal unsafe static void AssignTextBlock(dtsTextBlock* target, dtsTextBlock* other)
		{
			int capacity = *(int*)((byte*)target + 4);
			int otherLength = *(int*)other;
			int count = (otherLength <= capacity) ? otherLength : capacity;
			if (count > 0)
			{
				Module1.memmove((void*)*(int*)((byte*)target + 8), (void*)*(int*)((byte*)other + 8), (uint)count);
			}
			*(int*)target = count;
			*(int*)((byte*)target + 33) = *(int*)((byte*)other + 33);
			// The 21-byte region at offset 12 is copied whole, the same size AssignBookMark
			// copies.
			Module1.memmove((void*)((byte*)target + 12), (void*)((byte*)other + 12), 21u);
		}

		/// <summary>
		/// A zero size word in either stream counts as 74 bytes in CopyInputStream.
		/// </summary>
		internal unsafe static dtsInputStream* AssignInputStream(dtsInputStream* target, dtsInputStream* other)
		{
			Module1.CopyInputStream(target, other, 74);
			return target;
		}

		/// <summary>
		/// A zero size word in either record counts as 1622 bytes in CopyFileInfo.
		/// </summary>
		internal unsafe static dtsFileInfo* AssignFileInfo(dtsFileInfo* target, dtsFileInfo* other)
		{
			Module1.CopyFileInfo(target, other, 1622);
			return target;
		}

		/// <summary>
		/// Does nothing when the type id at offset 1554 already equals aTypeId, so a repeated call
		/// keeps whatever name is stored. Otherwise it stores the id and fills the 40-byte name
		/// field at 1558, holding at most 39 characters plus a terminator. The name comes from
		/// aTypeName when it is non-empty, else from GetFileTypeName; if that returns null, the
		/// field is left empty.
		/// </summary>
		internal unsafe static void SetFileInfoType(dtsFileInfo* info, int aTypeId, sbyte* aTypeName)
		{
			if (*(ushort*)((byte*)info + 1554) != aTypeId)
			{
				*(short*)((byte*)info + 1554) = (short)aTypeId;
				if (aTypeName != null && *aTypeName != 0)
				{
					int remaining = 40;
					sbyte* dest = (sbyte*)((byte*)info + 1558);
					if (dest != null)
					{
						sbyte* src = aTypeName;
						do
						{
							int left = remaining;
							remaining--;
							if (left <= 1)
							{
								break;
							}
							*dest = *src;
							dest++;
							src++;
						}
						while (*src != 0);
						*dest = 0;
					}
				}
				else
				{
					int remaining = 40;
					// Reached when the caller passes a null or empty name, so the stored name
					// follows the id.
					sbyte* typeName = Module1.GetFileTypeName(aTypeId);
					sbyte* dest = (sbyte*)((byte*)info + 1558);
					if (typeName != null)
					{
						if (dest != null)
						{
							sbyte ch = *typeName;
							if (ch != 0)
							{
								sbyte* src = typeName;
								do
								{
									int left = remaining;
									remaining--;
									if (left <= 1)
									{
										break;
									}
									*dest = ch;
									dest++;
									src++;
									ch = *src;
								}
								while (ch != 0);
							}
							*dest = 0;
						}
					}
					else if (dest != null)
					{
						*dest = 0;
					}
				}
			}
		}

		internal unsafe static dtsRecognitionSignature* AssignRecognitionSignature(dtsRecognitionSignature* target, dtsRecognitionSignature* other)
		{
			Module1.memmove((void*)target, (void*)other, 14u);
			return target;
		}

		internal unsafe static dtsViewerInfo* AssignViewerInfo(dtsViewerInfo* target, dtsViewerInfo* other)
		{
			Module1.memmove((void*)target, (void*)other, 247u);
			return target;
		}

		/// <summary>
		/// Writes s into the 40-byte field at offset 46 with the same truncation as CopyString, at
		/// most 39 characters; a null or empty s leaves the field empty.
		/// </summary>
		internal unsafe static void SetViewerInfoLabel(dtsViewerInfo* info, sbyte* s)
		{
			int remaining = 40;
			sbyte* dest = (sbyte*)((byte*)info + 46);
			if (s != null)
			{
				if (dest != null)
				{
					if (*s != 0)
					{
						sbyte* src = s;
						do
						{
							int left = remaining;
							remaining--;
							if (left <= 1)
							{
								break;
							}
							*dest = *src;
							dest++;
							src++;
						}
						while (*src != 0);
					}
					*dest = 0;
				}
			}
			else if (dest != null)
			{
				*dest = 0;
			}
		}

		/// <summary>
		/// Same as SetViewerInfoLabel but for the 40-byte field at offset 4, which ends before the
		/// label field at 46 starts.
		/// </summary>
		internal unsafe static void SetViewerInfoName(dtsViewerInfo* info, sbyte* s)
		{
			int remaining = 40;
			sbyte* dest = (sbyte*)((byte*)info + 4);
			if (s != null)
			{
				if (dest != null)
				{
					if (*s != 0)
					{
						sbyte* src = s;
						do
						{
							int left = remaining;
							remaining--;
							if (left <= 1)
							{
								break;
							}
							*dest = *src;
							dest++;
							src++;
						}
						while (*src != 0);
					}
					*dest = 0;
				}
			}
			else if (dest != null)
			{
				*dest = 0;
			}
		}

		/// <summary>
		/// Copies the record, then works out the item size again, so the target's 64-bit and 32-bit
		/// size fields fit its own declared size. A source whose size word is below 2162 supplies
		/// only its 32-bit size. Otherwise its 64-bit size is used unless that is zero. Example: a
		/// source size of 3,000,000,000 lands in a large target's 64-bit field, and its 32-bit
		/// field becomes 0.
		/// </summary>
		internal unsafe static dtsContainerItemInfo* AssignContainerItemInfo(dtsContainerItemInfo* target, dtsContainerItemInfo* other)
		{
			Module1.CopyContainerItemInfo(target, other, 2162);
			long size;
			// The uint cast makes a negative size word compare as huge, so such a record takes the
			// 64-bit branch; a size word of 0 takes the 32-bit one.
			if ((uint)(*(int*)((byte*)other + 1602)) < 2162u)
			{
				size = *(int*)((byte*)other + 2134);
			}
			else
			{
				long size64 = *(long*)((byte*)other + 2154);
				size = (size64 != 0L) ? size64 : *(int*)((byte*)other + 2134);
			}
			if ((uint)(*(int*)((byte*)target + 1602)) >= 2162u)
			{
				*(long*)((byte*)target + 2154) = size;
			}
			// The comparison is strict, so a size of exactly 2147483647 also stores 0 in the
			// 32-bit field.
			if (size < 2147483647L)
			{
				*(int*)((byte*)target + 2134) = (int)size;
			}
			else
			{
				*(int*)((byte*)target + 2134) = 0;
			}
			return target;
		}

		/// <summary>
		/// Copies aStream into the stream embedded at reader offset 4 only when IsBadCodePtr
		/// reports zero for both addresses at stream offsets 30 and 34. Otherwise the embedded
		/// stream is reset. Either way the 64-bit field at reader offset 146 is cleared.
		/// </summary>
		internal unsafe static void InitInputStreamReader(dtsInputStreamReader* reader, dtsInputStream* aStream)
		{
			if (Module1.IsBadCodePtr(*(int*)((byte*)aStream + 30)) == 0 && Module1.IsBadCodePtr(*(int*)((byte*)aStream + 34)) == 0)
			{
				Module1.CopyInputStream((dtsInputStream*)((byte*)reader + 4), aStream, 74);
			}
			else
			{
				Module1.ResetInputStream((dtsInputStream*)((byte*)reader + 4));
			}
			*(long*)((byte*)reader + 146) = 0L;
		}

		/// <summary>
		/// Reads the embedded stream's 64-bit size at stream offset 86 and falls back to its 32-bit
		/// size at offset 8 when the 64-bit value is zero or negative.
		/// </summary>
		internal unsafe static long GetReaderSize64(dtsInputStreamReader* reader)
		{
			long size64 = *(long*)((byte*)reader + 4 + 86);
			return (size64 > 0L) ? size64 : *(int*)((byte*)reader + 4 + 8);
		}

		/// <summary>
		/// Same choice as GetReaderSize64, with the result narrowed to int by an unchecked cast.
		/// </summary>
		internal unsafe static int GetReaderSize(dtsInputStreamReader* reader)
		{
			long size64 = *(long*)((byte*)reader + 4 + 86);
			long size = (size64 > 0L) ? size64 : *(int*)((byte*)reader + 4 + 8);
			return (int)size;
		}

		/// <summary>
		/// The name pointer is the first field of the embedded stream, stored as a 32-bit int.
		/// </summary>
		internal unsafe static sbyte* GetReaderName(dtsInputStreamReader* reader)
		{
			return (sbyte*)*(int*)((byte*)reader + 4);
		}

		/// <summary>
		/// Returns an address inside the reader, not a copy, so writes through it change the
		/// reader.
		/// </summary>
		internal unsafe static dtsFileDate* GetReaderCreatedDate(dtsInputStreamReader* reader)
		{
			return (dtsFileDate*)((byte*)reader + 16);
		}

		internal unsafe static dtsFileDate* GetReaderModifiedDate(dtsInputStreamReader* reader)
		{
			return (dtsFileDate*)((byte*)reader + 23);
		}

		/// <summary>
		/// Fills fi from the reader: the name into the first 512 bytes (at most 511 characters),
		/// the display name into the 512 bytes at offset 512, both dates, the 64-bit and 32-bit
		/// sizes, and a cleared byte at 1042.
		/// </summary>
		internal unsafe static void GetReaderFileInfo(dtsInputStreamReader* reader, dtsFileInfo* fi)
		{
			int remaining = 512;
			sbyte* name = (sbyte*)*(int*)((byte*)reader + 4);
			sbyte* dest = (sbyte*)fi;
			if (name != null)
			{
				if (fi != null)
				{
					sbyte ch = *name;
					if (ch != 0)
					{
						do
						{
							int left = remaining;
							remaining--;
							if (left <= 1)
							{
								break;
							}
							*dest = ch;
							dest++;
							name++;
							ch = *name;
						}
						while (ch != 0);
					}
					*dest = 0;
				}
			}
			else if (fi != null)
			{
				*(sbyte*)fi = 0;
			}
			// The display name pointer sits at reader offset 46, which is offset 42 of the
			// embedded stream.
			uint displayName = (uint)(*(int*)((byte*)reader + 46));
			if (displayName != 0u)
			{
				int displayRemaining = 512;
				sbyte* src = (sbyte*)displayName;
				sbyte* displayDest = (sbyte*)((byte*)fi + 512);
				if (displayDest != null)
				{
					sbyte ch = *src;
					if (ch != 0)
					{
						do
						{
							int left = displayRemaining;
							displayRemaining--;
							if (left <= 1)
							{
								break;
							}
							*displayDest = ch;
							displayDest++;
							src++;
							ch = *src;
						}
						while (ch != 0);
					}
					*displayDest = 0;
				}
			}
			else
			{
				int nameRemaining = 512;
				sbyte* src = (sbyte*)*(int*)((byte*)reader + 4);
				sbyte* nameDest = (sbyte*)fi;
				if (src != null)
				{
					if (fi != null)
					{
						sbyte ch = *src;
						if (ch != 0)
						{
							do
							{
								int left = nameRemaining;
								nameRemaining--;
								if (left <= 1)
								{
									break;
								}
								*nameDest = ch;
								nameDest++;
								src++;
								ch = *src;
							}
							while (ch != 0);
						}
						*nameDest = 0;
					}
				}
				else if (fi != null)
				{
					*(sbyte*)fi = 0;
				}
			}
			// The dates come from the same reader offsets, 16 and 23, that GetReaderCreatedDate
			// and GetReaderModifiedDate return.
			Module1.FileDateCopy((dtsFileDate*)((byte*)fi + 1028), (dtsFileDate*)((byte*)reader + 16));
			Module1.FileDateCopy((dtsFileDate*)((byte*)fi + 1035), (dtsFileDate*)((byte*)reader + 23));
			dtsInputStream* stream = (dtsInputStream*)((byte*)reader + 4);
			long size64 = *(long*)((byte*)stream + 86);
			// Same size choice as GetReaderSize64. A size above 2147483647 goes whole into the
			// 64-bit field at 1606, and the 32-bit field at 1024 gets 0.
			long size = (size64 > 0L) ? size64 : *(int*)((byte*)stream + 8);
			*(long*)((byte*)fi + 1606) = size;
			if (size > 2147483647L)
			{
				*(int*)((byte*)fi + 1024) = 0;
			}
			else
			{
				*(int*)((byte*)fi + 1024) = (int)size;
			}
			*(sbyte*)((byte*)fi + 1042) = 0;
		}

		/// <summary>
		/// A zero size word counts as 52 bytes.
		/// </summary>
		internal unsafe static void AssignDataSource(dtsDataSource* target, dtsDataSource* other)
		{
			Module1.CopyDataSource(target, other, 52);
		}

		/// <summary>
		/// Fixed 528-byte copy with no size word involved.
		/// </summary>
		internal unsafe static void AssignEngineFunctions(dtsEngineFunctions* target, dtsEngineFunctions* other)
		{
			Module1.memmove((void*)target, (void*)other, 528u);
		}

		/// <summary>
		/// A zero size word counts as 74 bytes.
		/// </summary>
		internal unsafe static void AssignDataSourceFileInfo(dtsDataSourceFileInfo* target, dtsDataSourceFileInfo* other)
		{
			Module1.CopyDataSourceFileInfo(target, other, 74);
		}

		/// <summary>
		/// Copies the smaller of the two size words at offset 54, where a zero word stands for
		/// defaultSize. Dest's own size word is then written back, so the copy never changes how
		/// large dest says it is. Example: dest 60 and source 0 with default 74 copy 60 bytes, and
		/// dest keeps 60. A smaller source leaves dest's tail bytes as they were.
		/// </summary>
		internal unsafe static void CopyInputStream(dtsInputStream* dest, dtsInputStream* source, int defaultSize)
		{
			int destSize = *(int*)((byte*)dest + 54);
			int destCount = (destSize == 0) ? defaultSize : destSize;
			int sourceSize = *(int*)((byte*)source + 54);
			int sourceCount = (sourceSize == 0) ? defaultSize : sourceSize;
			int count = (destCount <= sourceCount) ? destCount : sourceCount;
			Module1.memmove((void*)dest, (void*)source, (uint)count);
			*(int*)((byte*)dest + 54) = destSize;
		}

		/// <summary>
		/// Same pattern as CopyInputStream, with the size word at offset 1602.
		/// </summary>
		internal unsafe static void CopyFileInfo(dtsFileInfo* dest, dtsFileInfo* source, int defaultSize)
		{
			int destSize = *(int*)((byte*)dest + 1602);
			int destCount = (destSize == 0) ? defaultSize : destSize;
			int sourceSize = *(int*)((byte*)source + 1602);
			int sourceCount = (sourceSize == 0) ? defaultSize : sourceSize;
			int count = (destCount <= sourceCount) ? destCount : sourceCount;
			Module1.memmove((void*)dest, (void*)source, (uint)count);
			*(int*)((byte*)dest + 1602) = destSize;
		}

		/// <summary>
		/// Same pattern, with the size word at offset 1602; AssignContainerItemInfo fixes up the
		/// size fields afterwards.
		/// </summary>
		internal unsafe static void CopyContainerItemInfo(dtsContainerItemInfo* dest, dtsContainerItemInfo* source, int defaultSize)
		{
			int destSize = *(int*)((byte*)dest + 1602);
			int destCount = (destSize == 0) ? defaultSize : destSize;
			int sourceSize = *(int*)((byte*)source + 1602);
			int sourceCount = (sourceSize == 0) ? defaultSize : sourceSize;
			int count = (destCount <= sourceCount) ? destCount : sourceCount;
			Module1.memmove((void*)dest, (void*)source, (uint)count);
			*(int*)((byte*)dest + 1602) = destSize;
		}

		/// <summary>
		/// Same pattern, with the size word at offset 0.
		/// </summary>
		internal unsafe static void CopyDataSource(dtsDataSource* dest, dtsDataSource* source, int defaultSize)
		{
			int destSize = *(int*)dest;
			int destCount = (destSize == 0) ? defaultSize : destSize;
			int sourceSize = *(int*)source;
			int sourceCount = (sourceSize == 0) ? defaultSize : sourceSize;
			int count = (destCount <= sourceCount) ? destCount : sourceCount;
			Module1.memmove((void*)dest, (void*)source, (uint)count);
			*(int*)dest = destSize;
		}

		/// <summary>
		/// Same pattern, with the size word at offset 0.
		/// </summary>
		internal unsafe static void CopyDataSourceFileInfo(dtsDataSourceFileInfo* dest, dtsDataSourceFileInfo* source, int defaultSize)
		{
			int destSize = *(int*)dest;
			int destCount = (destSize == 0) ? defaultSize : destSize;
			int sourceSize = *(int*)source;
			int sourceCount = (sourceSize == 0) ? defaultSize : sourceSize;
			int count = (destCount <= sourceCount) ? destCount : sourceCount;
			Module1.memmove((void*)dest, (void*)source, (uint)count);
			*(int*)dest = destSize;
		}

		/// <summary>
		/// Records whose size word is below 2162, including 0, have only the 32-bit size at 2134.
		/// Larger records use the 64-bit size at 2154 unless it is zero.
		/// </summary>
		internal unsafe static long GetContainerItemSize(dtsContainerItemInfo* info)
		{
			if ((uint)(*(int*)((byte*)info + 1602)) < 2162u)
			{
				return *(int*)((byte*)info + 2134);
			}
			long size64 = *(long*)((byte*)info + 2154);
			if (size64 != 0L)
			{
				return size64;
			}
			return *(int*)((byte*)info + 2134);
		}

		/// <summary>
		/// Mirror of GetContainerItemSize: the 64-bit field is written only for records of at least
		/// 2162 bytes, and the 32-bit field gets 0 from 2147483647 upward.
		/// </summary>
		internal unsafe static void SetContainerItemSize(dtsContainerItemInfo* info, long v)
		{
			if ((uint)(*(int*)((byte*)info + 1602)) >= 2162u)
			{
				*(long*)((byte*)info + 2154) = v;
			}
			if (v < 2147483647L)
			{
				*(int*)((byte*)info + 2134) = (int)v;
			}
			else
			{
				*(int*)((byte*)info + 2134) = 0;
			}
		}

		/// <summary>
		/// True only for 301, 302, 303 and 307; every other code, 308 included, gives false. The
		/// return is marshalled as one byte.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		internal static bool IsRedirectStatus(int er)
		{
			switch (er)
			{
			case 301:
			case 302:
			case 303:
			case 307:
				return true;
			default:
				return false;
			}
		}

		internal unsafe static void SetHttpReaderString(HttpReader.CHttpReader* reader, sbyte* s)
		{
			Module1.DStringAssignText((DString*)((byte*)reader + 888), s);
		}

		internal unsafe static Utilities.Url* AssignUrl(Utilities.Url* url, sbyte* other)
		{
			Module1.ftc(url, other);
			return url;
		}

		/// <summary>
		/// Clears the stored response, then stamps the reader with the current 64-bit tick count at
		/// offset 936.
		/// </summary>
		internal unsafe static void ResetHttpReader(HttpReader.CHttpReader* reader)
		{
			Module1.HttpReaderClearResponse(reader);
			*(long*)((byte*)reader + 936) = (long)Module1.GetTickCount64();
		}

		internal unsafe static HttpReader.CHttpReader* NoHttpReader()
		{
			return null;
		}

		internal unsafe static sbyte* AsString(ju* value)
		{
			return (sbyte*)value;
		}

		internal unsafe static sbyte* GetFileExceptionText(DFileException* exception)
		{
			return (sbyte*)((byte*)exception + 32);
		}

		internal unsafe static void DisposeWStringFromUiString(DWStringFromUiString* value)
		{
			Module1.WStringFree((DWString*)value);
		}

		/// <summary>
		/// Returns ibq's result only while the int at offset 560 is zero; otherwise it reports 0
		/// without calling ibq.
		/// </summary>
		internal unsafe static int IsSessionReady(CWinHttpSession* session)
		{
			if (*(int*)((byte*)session + 560) == 0)
			{
				return Module1.ibq(session);
			}
			return 0;
		}

		/// <summary>
		/// Closes the handle at 568 before the one at 564, zeroing each slot, so a second call
		/// skips handles already closed.
		/// </summary>
		internal unsafe static void CloseSessionHandles(CWinHttpSession* session)
		{
			uint requestHandle = (uint)(*(int*)((byte*)session + 568));
			if (requestHandle != 0U)
			{
				Module1.WinHttpCloseHandle(requestHandle);
				*(int*)((byte*)session + 568) = 0;
			}
			uint connectHandle = (uint)(*(int*)((byte*)session + 564));
			if (connectHandle != 0U)
			{
				Module1.WinHttpCloseHandle(connectHandle);
				*(int*)((byte*)session + 564) = 0;
			}
		}

		internal unsafe static void SetConnectSpec(CWinHttpSession* session, HttpReader.CHttpConnectSpec* cs)
		{
			Module1.HttpConnectSpecCopy((HttpReader.CHttpConnectSpec*)((byte*)session + 300), cs);
		}

		/// <summary>
		/// Copies five strings and one int from the block at 1000 to 1224 into the matching lower
		/// fields at 84 to 320.
		/// </summary>
		internal unsafe static void CopyResponseFields(CHttpReaderWH* reader)
		{
			Module1.AssignFrom((DString*)((byte*)reader + 208), (DString*)((byte*)reader + 1108));
			Module1.AssignFrom((DString*)((byte*)reader + 84), (DString*)((byte*)reader + 1000));
			Module1.AssignFrom((DString*)((byte*)reader + 120), (DString*)((byte*)reader + 1036));
			Module1.AssignFrom((DString*)((byte*)reader + 156), (DString*)((byte*)reader + 1072));
			Module1.AssignFrom((DString*)((byte*)reader + 248), (DString*)((byte*)reader + 1224));
			*(int*)((byte*)reader + 320) = *(int*)((byte*)reader + 1144);
		}

		/// <summary>
		/// Uses the code at 1148 with the detail at 1184 when that code is positive, else the pair
		/// at 1260 and 1296. The return is -1 in both cases.
		/// </summary>
		internal unsafe static int ReportReaderError(CHttpReaderWH* reader)
		{
			int errorCode = *(int*)((byte*)reader + 1148);
			if (errorCode > 0)
			{
				Module1.HttpReaderSetError((HttpReader.CHttpReader*)reader, errorCode, *(int*)((byte*)reader + 1184));
			}
			else
			{
				Module1.HttpReaderSetError((HttpReader.CHttpReader*)reader, *(int*)((byte*)reader + 1260), *(int*)((byte*)reader + 1296));
			}
			return -1;
		}

		/// <summary>
		/// Allocates 1888 bytes and constructs the reader in them. constructed is set only after
		/// construction returns, so the finally block frees the memory only when construction
		/// throws. A failed allocation returns null without freeing anything.
		/// </summary>
		internal unsafe static HttpReader.CHttpReader* CreateWinHttpReader()
		{
			CHttpReaderWH* memory = (CHttpReaderWH*)Module1.@new(1888u);
			bool constructed = false;
			CHttpReaderWH* reader;
			try
			{
				if (memory != null)
				{
					reader = Module1.HttpReaderWHConstruct(memory);
				}
				else
				{
					reader = null;
				}
				constructed = true;
			}
			finally
			{
				if (!constructed)
				{
					Module1.delete((void*)memory, 1888u);
				}
			}
			return (HttpReader.CHttpReader*)reader;
		}

		internal unsafe static HttpReader.CHttpReader* CreateHttpReader()
		{
			return Module1.CreateWinHttpReader();
		}

		/// <summary>
		/// Byte 32 set to 1 makes UpdateTimerSeconds recompute the split seconds, byte 33 holds the
		/// running flag, and all times start at zero.
		/// </summary>
		internal unsafe static CSimpleTimer* InitSimpleTimer(CSimpleTimer* timer)
		{
			*(sbyte*)((byte*)timer + 32) = 1;
			*(sbyte*)((byte*)timer + 33) = 0;
			*(int*)((byte*)timer + 36) = 0;
			*(int*)((byte*)timer + 40) = 0;
			*(long*)((byte*)timer + 48) = 0L;
			*(long*)((byte*)timer + 56) = 0L;
			*(long*)((byte*)timer + 64) = 0L;
			*(sbyte*)timer = 0;
			return timer;
		}

		/// <summary>
		/// Records the start clock and marks the timer running; the total at 48 is not reset, so
		/// stop calls add to it.
		/// </summary>
		internal unsafe static void StartTimer(CSimpleTimer* timer)
		{
			*(int*)((byte*)timer + 36) = Module1.clock();
			*(sbyte*)((byte*)timer + 33) = 1;
		}

		/// <summary>
		/// Adds the time since the last start to the total. Example: start 1000 and stop 1500 add
		/// 500, so two such runs give 1000.
		/// </summary>
		internal unsafe static void StopTimer(CSimpleTimer* timer)
		{
			int now = Module1.clock();
			*(int*)((byte*)timer + 40) = now;
			*(long*)((byte*)timer + 48) += (long)(now - *(int*)((byte*)timer + 36));
			*(sbyte*)((byte*)timer + 32) = 1;
			*(sbyte*)((byte*)timer + 33) = 0;
		}

		/// <summary>
		/// Replaces the total with the time since the last start, dropping earlier runs, and leaves
		/// the running flag unchanged.
		/// </summary>
		internal unsafe static void MeasureTimer(CSimpleTimer* timer)
		{
			int now = Module1.clock();
			*(int*)((byte*)timer + 40) = now;
			*(long*)((byte*)timer + 48) = (long)(now - *(int*)((byte*)timer + 36));
			*(sbyte*)((byte*)timer + 32) = 1;
		}

		internal unsafe static void ClearTimer(CSimpleTimer* timer)
		{
			*(long*)((byte*)timer + 48) = 0L;
			*(sbyte*)((byte*)timer + 32) = 1;
		}

		/// <summary>
		/// Splits the total into whole seconds at 64 and a remainder at 56 only when byte 32 is
		/// set, then clears it. Example: a total of 2750 gives 2 and 750.
		/// </summary>
		internal unsafe static void UpdateTimerSeconds(CSimpleTimer* timer)
		{
			if (*(byte*)((byte*)timer + 32) != 0)
			{
				int totalMilliseconds = (int)(*(long*)((byte*)timer + 48) * 1000L / 1000L);
				int seconds = totalMilliseconds / 1000;
				*(long*)((byte*)timer + 56) = (long)(totalMilliseconds - seconds * 1000);
				*(long*)((byte*)timer + 64) = (long)seconds;
				*(sbyte*)((byte*)timer + 32) = 0;
			}
		}

		/// <summary>
		/// Rounds half up: a total of 2750 gives 3, and 2499 gives 2.
		/// </summary>
		internal unsafe static int GetTimerRoundedSeconds(CSimpleTimer* timer)
		{
			Module1.UpdateTimerSeconds(timer);
			if (*(long*)((byte*)timer + 56) >= 500L)
			{
				return (int)(*(long*)((byte*)timer + 64)) + 1;
			}
			return (int)(*(long*)((byte*)timer + 64));
		}

		/// <summary>
		/// Formats v in base 10 into the buffer with padChar, capping the width at 63.
		/// </summary>
		internal unsafe static PadNum* InitPadNum(PadNum* padNum, long v, int nChars, sbyte padChar)
		{
			Module1.strFormatNum64(v, (sbyte*)padNum, ((nChars >= 63) ? 63 : nChars), padChar, 10);
			return padNum;
		}

		internal unsafe static int CFile_GetStatus(char* lpszFileName, CFileStatus* rStatus)
		{
			return Module1.ida(lpszFileName, rStatus) ? 1 : 0;
		}

		internal unsafe static void CloseFile(CFile* file)
		{
			Module1.DFileClose((DFile*)((byte*)file + 8));
		}

		/// <summary>
		/// The mode starts at 1, or 3 when bit 2 of openFlags is set, and bit 4096 adds 38.
		/// Example: flags 4098 give 3 | 38 = 39. On failure the file's error code goes to icr, but
		/// only when pErrorInfo is given.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		internal unsafe static bool OpenFile(CFile* file, char* filename, int openFlags, CFileException* pErrorInfo)
		{
			int mode = ((openFlags & 2) == 0) ? 1 : 3;
			if ((openFlags & 4096) != 0)
			{
				mode |= 38;
			}
			CFile* innerFile = (CFile*)((byte*)file + 8);
			if (Module1.dwo((DFile*)innerFile, filename, mode) == 0)
			{
				return true;
			}
			if (pErrorInfo != null)
			{
				Module1.icr(pErrorInfo, Module1.DFileGetError((DFile*)innerFile));
			}
			return false;
		}

		internal unsafe static int ShellLaunchW(char* s)
		{
			return Module1.ShellLaunch(s);
		}

		internal unsafe static void EnsureAtlStringMgr()
		{
			Module1.AtlGetStringMgr();
		}

		/// <summary>
		/// A zero _SourceSize returns 0 before any pointer check, so null pointers pass in that
		/// case. A null pointer returns 22, and a destination smaller than the source returns 34,
		/// with errno set and the invalid-parameter handler called first. Example: destination 8
		/// and source 16 return 34 and copy nothing.
		/// </summary>
		internal unsafe static int SafeMemCopy(void* _Destination, uint _DestinationSize, void* _Source, uint _SourceSize)
		{
			if (_SourceSize == 0U)
			{
				return 0;
			}
			if (_Destination == null)
			{
				*Module1._errno() = 22;
				Module1._invalid_parameter_noinfo();
				return 22;
			}
			if (_Source == null)
			{
				*Module1._errno() = 22;
				Module1._invalid_parameter_noinfo();
				return 22;
			}
			if (_DestinationSize < _SourceSize)
			{
				*Module1._errno() = 34;
				Module1._invalid_parameter_noinfo();
				return 34;
			}
			Module1.memmove(_Destination, _Source, _SourceSize);
			return 0;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		internal unsafe static bool FileStatusEquals(CFileStatus* status, CFileStatus* other)
		{
			if (*(long*)((byte*)status + 16) != *(long*)((byte*)other + 16))
			{
				return false;
			}
			if (*(ushort*)status == *(ushort*)other && *(ushort*)((byte*)status + 2) == *(ushort*)((byte*)other + 2) && *(ushort*)((byte*)status + 6) == *(ushort*)((byte*)other + 6) && *(ushort*)((byte*)status + 8) == *(ushort*)((byte*)other + 8) && *(ushort*)((byte*)status + 10) == *(ushort*)((byte*)other + 10) && *(ushort*)((byte*)status + 12) == *(ushort*)((byte*)other + 12))
			{
				return true;
			}
			return false;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		internal unsafe static bool HasTempFile(CWriterToTemp* writer)
		{
			return *(int*)((byte*)writer + 432) != 0;
		}

		internal unsafe static CReader* GetMemoryReader(CWriterToTemp* writer)
		{
			// The memory writer is embedded at offset 72 of the temp writer.
			return Module1.ifh((CWriterToMem*)((byte*)writer + 72));
		}

		internal unsafe static void SetWriterLimit(CWriterToTemp* writer, int v)
		{
			*(long*)((byte*)writer + 456) = (long)v;
		}

		/// <summary>
		/// Empties the memory part's builder and flags, and closes and clears the temp file when
		/// its handle at 432 is set. It then points the current writer at 440 back to the memory
		/// part, zeroes the counters at 464 and 472 and the flag at 492, and releases the reader
		/// held at 444.
		/// </summary>
		internal unsafe static void ResetWriter(CWriterToTemp* writer)
		{
			CWriterToTemp* memoryPart = (CWriterToTemp*)((byte*)writer + 72);
			CWriterToMem* memoryWriter = (CWriterToMem*)memoryPart;
			Module1.exc((DStringBuilder*)((byte*)memoryWriter + 76));
			*(sbyte*)((byte*)memoryWriter + 356) = 0;
			*(sbyte*)((byte*)memoryWriter + 72) = 0;
			CWriterToTemp* tempFile = (CWriterToTemp*)((byte*)writer + 432);
			uint handle = (uint)(*(int*)tempFile);
			if (handle != 0U)
			{
				Module1.heg((CWriterToFile*)handle);
				Module1.ied((acw*)tempFile);
			}
			*(int*)((byte*)writer + 440) = (int)memoryPart;
			*(long*)((byte*)writer + 464) = 0L;
			*(sbyte*)((byte*)writer + 492) = 0;
			Module1.idw((acv*)((byte*)writer + 444));
			*(long*)((byte*)writer + 472) = 0L;
		}

		internal unsafe static void ResetWriterKeepOffset(CWriterToTemp* writer)
		{
			// The offset is read before ResetWriter because ResetWriter zeroes both fields.
			// Example: 100 plus 50 keeps 150 at 472.
			long offset = *(long*)((byte*)writer + 464) + *(long*)((byte*)writer + 472);
			Module1.ResetWriter(writer);
			*(long*)((byte*)writer + 472) = offset;
		}

		internal unsafe static CReader* GetReaderPointer(acv* holder)
		{
			return (CReader*)*(int*)holder;
		}

		/// <summary>
		/// Releases the old reader through idw before storing p and clearing the byte at offset 4.
		/// </summary>
		internal unsafe static CReader* SetReaderPointer(acv* holder, CReader* p)
		{
			Module1.idw(holder);
			*(sbyte*)((byte*)holder + 4) = 0;
			*(int*)holder = (int)p;
			return p;
		}
	}
