/*
 * Implements the low-level helpers behind a file wrapper, its exception record and several string
 * and buffer types by reading and writing fields at fixed byte offsets. Pointers are stored in
 * 32-bit int fields. Growable byte buffers (AllocByteBuffer, and the one embedded at offset 4 of
 * DString) grow through CharBufferReserve, which sizes the new block with the same
 * doubling-and-rounding rule as CalcReallocSize. Fixed-capacity text buffers (ik and
 * CExceptionMessage with 256 bytes, ju with 512) keep a length int right after the bytes and keep
 * a zero terminator at that length. DFile state is set by dwk and DFileSetAccess, changed by dws,
 * dxm and DFileClose, and read back by small accessors. DFileException copies its two ju messages
 * the same way the ju helpers do.
 */
using evveVanNetApi4;

partial class Module1
{
    
    /// <summary>
    /// Clears the first byte and the int at offset 32, then returns the same pointer so the call
    /// can be chained.
    /// </summary>
    internal static unsafe CArrayErrorHandler* dsp(CArrayErrorHandler* a)
    {
        *(sbyte*)a = 0;
        *(int*)((nint)a + 32) = 0;
        return a;
    }
    
    /// <summary>
    /// Returns the int stored at offset 4; offset 0 holds the size written by dsu and offset 8 the
    /// owned buffer.
    /// </summary>
    internal static unsafe int dss(dz* a)
    {
        return *(int*)((nint)a + 4);
    }

    /// <summary>
    /// Frees the buffer at offset 8 if one is set and zeroes the field, so a second call or a later
    /// dsu does not free it again.
    /// </summary>
    internal static unsafe void dst(dz* a)
    {
        uint buffer;
        
        buffer = (uint)(*(int*)((nint)a + 8));
        if (buffer != 0u)
        {
            delete((void*)buffer);
            *(int*)((nint)a + 8) = 0;
        }
    }
    
    /// <summary>
    /// Frees any buffer already held, then takes ownership of tempNewArray and records aSize at
    /// offset 0; after this dst will free tempNewArray.
    /// </summary>
    internal static unsafe void dsu(dz* a, int aSize, int* tempNewArray)
    {
        uint buffer;
        
        buffer = (uint)(*(int*)((nint)a + 8));
        if (buffer != 0u)
        {
            delete((void*)buffer);
            *(int*)((nint)a + 8) = 0;
        }
        *(int*)((nint)a + 8) = (int)tempNewArray;
        *(int*)a = aSize;
    }
    
    /// <summary>
    /// Copies other into a only when other's length is below 256. Otherwise a is left unchanged.
    /// The terminator is rewritten at the copied length, so a ends with its own zero byte.
    /// </summary>
    internal static unsafe void dsz(ik* a, ik* other)
    {
        int length;
        
        length = *(int*)((nint)other + 256);
        if (length < 256)
        {
            memmove((void*)a, (void*)other, (uint)length);
            *(int*)((nint)a + 256) = *(int*)((nint)other + 256);
            *(sbyte*)(*(int*)((nint)a + 256) + (nint)a) = 0;
        }
    }

    /// <summary>
    /// Same copy rule as dsz for CExceptionMessage: length at offset 256, copy only when that
    /// length is under 256.
    /// </summary>
    internal static unsafe void dta(CExceptionMessage* a, CExceptionMessage* other)
    {
        int length;
        
        length = *(int*)((nint)other + 256);
        if (length < 256)
        {
            memmove((void*)a, (void*)other, (uint)length);
            *(int*)((nint)a + 256) = *(int*)((nint)other + 256);
            *(sbyte*)(*(int*)((nint)a + 256) + (nint)a) = 0;
        }
    }

    /// <summary>
    /// Copy-construct form: a is first made empty, so if other's length is 256 or more, a ends
    /// empty rather than holding old bytes.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName]
    internal static unsafe CExceptionMessage* dtb(CExceptionMessage* a, CExceptionMessage* other)
    {
        int length;
        int zero;
        
        zero = 0;
        *(sbyte*)a = 0;
        *(int*)((nint)a + 256) = zero;
        length = *(int*)((nint)other + 256);
        if (length < 256)
        {
            memmove((void*)a, (void*)other, (uint)length);
            *(int*)((nint)a + 256) = *(int*)((nint)other + 256);
            *(sbyte*)(*(int*)((nint)a + 256) + (nint)a) = (sbyte)zero;
        }
        return a;
    }

    internal static unsafe sbyte* dtf(ik* a)
    {
        return (sbyte*)a;
    }

    internal static unsafe sbyte* dtg(CExceptionMessage* a)
    {
        return (sbyte*)a;
    }

    /// <summary>
    /// Returns the address 12 bytes into the object, where its text bytes are read from.
    /// </summary>
    internal static unsafe sbyte* dth(NotImplementedException* a)
    {
        return (sbyte*)((nint)a + 12);
    }
    
    /// <summary>
    /// Makes the buffer an empty string: zero terminator at byte 0 and length 0 at offset 256.
    /// </summary>
    internal static unsafe void dti(ik* a)
    {
        *(sbyte*)a = 0;
        *(int*)((nint)a + 256) = 0;
    }

    internal static unsafe ik* dtj(ik* a)
    {
        int zero;
        
        zero = 0;
        *(sbyte*)a = 0;
        *(int*)((nint)a + 256) = zero;
        return a;
    }

    /// <summary>
    /// Single-argument overload that only empties a, as dtj does for ik.
    /// </summary>
    internal static unsafe CExceptionMessage* dtb(CExceptionMessage* a)
    {
        int zero;
        
        zero = 0;
        *(sbyte*)a = 0;
        *(int*)((nint)a + 256) = zero;
        return a;
    }

    /// <summary>
    /// Appends one byte only while length + 2 &lt; 256, so the length stops at 254 and byte 255 is
    /// never used. Example: length 253 gives 255 &lt; 256, so the byte goes in at index 253 and the
    /// terminator at 254; at length 254 the call does nothing.
    /// </summary>
    internal static unsafe void dtk(ik* a, sbyte ch)
    {
        int length;
        
        length = *(int*)((nint)a + 256);
        if (length + 2 < 256)
        {
            *(sbyte*)(length + (nint)a) = ch;
            *(int*)((nint)a + 256) = *(int*)((nint)a + 256) + 1;
            *(sbyte*)(*(int*)((nint)a + 256) + (nint)a) = 0;
        }
    }

    /// <summary>
    /// Appends slen bytes only if the result plus terminator fits; otherwise nothing is appended at
    /// all, not even part. Example: length 250, slen 5 gives 256, which is not &lt; 256, so the
    /// call is skipped.
    /// </summary>
    internal static unsafe void dtl(ik* a, sbyte* s, int slen)
    {
        int length;
        
        length = *(int*)((nint)a + 256);
        if (slen + length + 1 < 256)
        {
            memmove((void*)(length + (nint)a), (void*)s, (uint)slen);
            *(int*)((nint)a + 256) = *(int*)((nint)a + 256) + slen;
            *(sbyte*)(*(int*)((nint)a + 256) + (nint)a) = 0;
        }
    }

    /// <summary>
    /// Measures s up to its zero byte, then applies the same all-or-nothing fit test as the slen
    /// overload. A null s appends nothing; an empty s appends zero bytes and rewrites the
    /// terminator.
    /// </summary>
    internal static unsafe void dtl(ik* a, sbyte* s)
    {
        sbyte* end = default;
        int sourceLength;
        int length;
        
        if (s != null)
        {
            end = s;
            if (*(sbyte*)s != 0)
            {
                do
                {
                    end = end + 1;
                } while (*(sbyte*)end != 0);
            }
            sourceLength = (int)((nint)end - (nint)s);
            length = *(int*)((nint)a + 256);
            if (sourceLength + length + 1 < 256)
            {
                memmove((void*)(length + (nint)a), (void*)s, (uint)sourceLength);
                *(int*)((nint)a + 256) = *(int*)((nint)a + 256) + sourceLength;
                *(sbyte*)(*(int*)((nint)a + 256) + (nint)a) = 0;
            }
        }
    }

    /// <summary>
    /// Builds "a b c d" by appending a, then a space and each later part that is not null. A null
    /// part adds neither its text nor its space. When the buffer is near full, a space can be
    /// dropped while the next part still fits, or the reverse.
    /// </summary>
    internal static unsafe void dtl(ik* e, sbyte* a, sbyte* b, sbyte* c, sbyte* d)
    {
        int lengthB;
        int lengthD;
        int lengthC;
        
        dtl(e, a);
        if (b != default(void*))
        {
            lengthB = *(int*)((nint)e + 256);
            if (lengthB + 2 < 256)
            {
                *(sbyte*)(lengthB + (nint)e) = 32;
                *(int*)((nint)e + 256) = *(int*)((nint)e + 256) + 1;
                *(sbyte*)(*(int*)((nint)e + 256) + (nint)e) = 0;
            }
            dtl(e, b);
        }
        if (c != default(void*))
        {
            lengthC = *(int*)((nint)e + 256);
            if (lengthC + 2 < 256)
            {
                *(sbyte*)(lengthC + (nint)e) = 32;
                *(int*)((nint)e + 256) = *(int*)((nint)e + 256) + 1;
                *(sbyte*)(*(int*)((nint)e + 256) + (nint)e) = 0;
            }
            dtl(e, c);
        }
        if (d != default(void*))
        {
            lengthD = *(int*)((nint)e + 256);
            if (lengthD + 2 < 256)
            {
                *(sbyte*)(lengthD + (nint)e) = 32;
                *(int*)((nint)e + 256) = *(int*)((nint)e + 256) + 1;
                *(sbyte*)(*(int*)((nint)e + 256) + (nint)e) = 0;
            }
            dtl(e, d);
        }
    }

    /// <summary>
    /// Treats the CExceptionMessage as an ik, which works because both keep 256 bytes followed by
    /// the length at offset 256.
    /// </summary>
    internal static unsafe void dtm(CExceptionMessage* e, sbyte* a, sbyte* b, sbyte* c, sbyte* d)
    {
        dtl((ik*)e, a, b, c, d);
    }

    /// <summary>
    /// Formats v with I64_to_A into the NumImage's own bytes (64 is passed as the size argument),
    /// so dtn can return the same address as the text.
    /// </summary>
    internal static unsafe NumImage* dru(NumImage* a, long v)
    {
        I64_to_A(v, (sbyte*)a, 64, 10);
        return a;
    }

    internal static unsafe sbyte* dtn(NumImage* a)
    {
        return (sbyte*)a;
    }

    /// <summary>
    /// Forwards to ike and returns its result.
    /// </summary>
    internal static unsafe DString* dto(DString* a, uint i)
    {
        return ike(a, i);
    }

    /// <summary>
    /// Calls dtp with the byte and returns a for chaining.
    /// </summary>
    internal static unsafe DString* dto(DString* a, sbyte c)
    {
        dtp(a, c);
        return a;
    }
    
    /// <summary>
    /// Frees the pointer at offset 4 only when the flag at offset 8 is set, so borrowed memory is
    /// never released. It then zeroes pointer, flag and count in every case.
    /// </summary>
    internal static unsafe void dtq(eu* a)
    {
        uint buffer;
        
        buffer = (uint)(*(int*)((nint)a + 4));
        if (buffer != 0u && *(byte*)((nint)a + 8) != 0)
        {
            delete((void*)buffer);
        }
        *(int*)((nint)a + 4) = 0;
        *(sbyte*)((nint)a + 8) = 0;
        *(int*)a = 0;
    }

    internal static unsafe int dtr(eu* a)
    {
        return *(int*)a;
    }

    internal static unsafe sbyte* dts(eu* a)
    {
        return (sbyte*)*(int*)((nint)a + 4);
    }

    /// <summary>
    /// Grows to at least double the old size, then rounds mid-range sizes up: 513–1023 becomes
    /// 1024, 1024–2047 becomes 2048, 2048–4095 becomes 4096, and 4096 or more is kept as is.
    /// Example: old 300, new 350 doubles to 600, which rounds to 1024. An old size of 0 or less
    /// returns newSize unchanged.
    /// </summary>
    internal static int CalcReallocSize(int oldSize, int newSize)
    {
        int grown;
        int rounded;
        int doubled;
        
        if (oldSize > 0)
        {
            // Unchecked arithmetic: for very large oldSize the doubling wraps negative, so the
            // newSize >= doubled branch keeps newSize.
            doubled = oldSize * 2;
            if (newSize >= doubled)
            {
                grown = newSize;
            }
            else
            {
                grown = doubled;
            }
            newSize = grown;
            if (newSize > 512)
            {
                if (newSize < 1024)
                {
                    newSize = 1024;
                }
                else if (newSize < 2048)
                {
                    newSize = 2048;
                }
                else
                {
                    if (newSize >= 4096)
                    {
                        rounded = newSize;
                    }
                    else
                    {
                        rounded = 4096;
                    }
                    newSize = rounded;
                }
            }
        }
        return newSize;
    }

    internal static unsafe int dtt(DString* a)
    {
        return *(int*)((nint)a + 24);
    }

    internal static long min(long a, long b)
    {
        long result;
        if (a < b)
        {
            result = a;
        }
        else
        {
            result = b;
        }
        return result;
    }

    internal static long Min64(long a, long b)
    {
        long result;
        if (a < b)
        {
            result = a;
        }
        else
        {
            result = b;
        }
        return result;
    }

    internal static unsafe void dtw(int* a, int* b)
    {
        int temp;
        temp = *(int*)a;
        *(int*)a = *(int*)b;
        *(int*)b = temp;
    }

    internal static int MaxP(int a, int b)
    {
        int result;
        if (a <= b)
        {
            result = b;
        }
        else
        {
            result = a;
        }
        return result;
    }

    internal static unsafe void dtz(IAllocator* a)
    {
    }

    internal static unsafe void dua(IAllocator* a, AllocatorStats* A_0)
    {
    }

    /// <summary>
    /// Placement form: returns _Where unchanged and allocates nothing, so the caller supplies the
    /// storage.
    /// </summary>
    internal static unsafe void* @new(uint _Size, void* _Where)
    {
        return _Where;
    }
    
    /// <summary>
    /// Accepts the space byte (32) and bytes 9 through 13. Negative sbyte values fail the c &lt; 9
    /// test and return false.
    /// </summary>
    [return : global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool _IsSpace(sbyte c)
    {
        if (c > 32)
        {
            return false;
        }
        if (c != 32 && (c < 9 || c > 13))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Null and empty strings count as blank. Otherwise every byte up to the terminator must pass
    /// the same test as _IsSpace. A first byte outside 0..32 returns false without entering the
    /// loop.
    /// </summary>
    [return : global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool strIsBlank(sbyte* p)
    {
        int ch;
        if (p != default(void*))
        {
            ch = *(sbyte*)p;
            if (ch != 0)
            {
                if (ch <= 32 && ch >= 0)
                {
                    do
                    {
                        if (ch > 32)
                        {
                            return false;
                        }
                        if (ch != 32 && (ch < 9 || ch > 13))
                        {
                            return false;
                        }
                        p = p + 1;
                        ch = *(sbyte*)p;
                    } while (ch != 0);
                    return true;
                }
                return false;
            }
        }
        return true;
    }
    
    /// <summary>
    /// A negative bytes means "measure s up to its zero byte"; a non-negative count is passed to
    /// dve as given. A null s does nothing.
    /// </summary>
    internal static unsafe void due(DString* a, sbyte* s, int bytes)
    {
        sbyte* end;
        
        if (s != default(void*))
        {
            if (bytes < 0)
            {
                end = s;
                if (*(sbyte*)s != 0)
                {
                    do
                    {
                        end = end + 1;
                    } while (*(sbyte*)end != 0);
                }
                bytes = (int)((nint)end - (nint)s);
            }
            dve(a, s, bytes);
        }
    }
    
    /// <summary>
    /// Always measures s up to its terminator before passing it to dve. A null s leaves a
    /// untouched, and a is returned for chaining.
    /// </summary>
    internal static unsafe DString* dto(DString* a, sbyte* s)
    {
        sbyte* end = default(sbyte*);
        int length;
        
        if (s != null)
        {
            end = s;
            if (*(sbyte *)s != 0)
            {
                do
                {
                    end = end + 1;
                }
                while (*(sbyte *)end != 0);
            }
            length = (int)((nint)end - (nint)s);
            dve(a, s, length);
        }
        return a;
    }
    
    /// <summary>
    /// Returns the cached text pointer at offset 32; duj reads the same field.
    /// </summary>
    internal static unsafe sbyte* dui(DString* a)
    {
        return (sbyte*)*(int*)((nint)a + 32);
    }
    
    internal static unsafe sbyte* duj(DString* a)
    {
        return (sbyte*)*(int*)((nint)a + 32);
    }
    
    /// <summary>
    /// True when Find, starting at position 0, reports a non-negative index for substr.
    /// </summary>
    [return : global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool duk(DString* a, sbyte* substr)
    {
        int found;
        
        if (Find(a, substr, 0) < 0)
        {
            found = 0;
        }
        else
        {
            found = 1;
        }
        return found != 0;
    }

    /// <summary>
    /// True only when otherPointer lies inside this buffer and the combined size reaches the
    /// maximum. That is the case where growing would replace the memory the source still points
    /// into.
    /// </summary>
    [return : global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool dum(void* thisPointer, int thisDataSizeInBytes, int thisMaxSizeInBytes, void* otherPointer, int otherSizeInBytes)
    {
        if ((nuint)otherPointer >= (nuint)thisPointer && (nuint)otherPointer < (nuint)((nint)thisPointer + thisMaxSizeInBytes) && thisDataSizeInBytes + otherSizeInBytes >= thisMaxSizeInBytes)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same overlap test against an AllocByteBuffer (capacity at 8, data at 12). A buffer whose
    /// owned flag at 16 is clear always reports false.
    /// </summary>
    [return : global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool dum(AllocByteBuffer* a, int currentCount, sbyte* pointer, int toWriteCount)
    {
        int capacity;
        byte overlaps;
        int data;
        if (*(byte*)((nint)a + 16) != 0)
        {
            capacity = *(int*)((nint)a + 8);
            data = *(int*)((nint)a + 12);
            if ((nuint)pointer >= (nuint)data && (nuint)pointer < (nuint)(data + capacity) && currentCount + toWriteCount >= capacity)
            {
                overlaps = 1;
            }
            else
            {
                overlaps = 0;
            }
        }
        else
        {
            overlaps = 0;
        }
        return overlaps != 0;
    }

    /// <summary>
    /// Runs the overlap test on the buffer embedded at offset 4, using the string length at 24 as
    /// the current count. Example: capacity 32, length 30, and p inside the data with toAppendLen 2
    /// gives 32 &gt;= 32, so the result is true.
    /// </summary>
    [return : global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool dun(DString* a, sbyte* p, int toAppendLen)
    {
        byte overlaps;
        int capacity;
        int data;
        byte result;
        
        if (*(byte*)((nint)a + 4 + 16) == 0)
        {
            result = 0;
        }
        else
        {
            capacity = *(int*)((nint)a + 4 + 8);
            data = *(int*)((nint)a + 4 + 12);
            if ((nuint)p >= (nuint)data && (nuint)p < (nuint)(data + capacity) && *(int*)((nint)a + 24) + toAppendLen >= capacity)
            {
                overlaps = 1;
            }
            else
            {
                overlaps = 0;
            }
            result = overlaps;
        }
        return result != 0;
    }

    /// <summary>
    /// Same sizing rule as CalcReallocSize: double, then round sizes between 513 and 4095 up to
    /// 1024, 2048 or 4096.
    /// </summary>
    internal static int duo(int oldSize, int newSize)
    {
        int grown;
        int rounded;
        int doubled;
        
        if (oldSize > 0)
        {
            doubled = oldSize * 2;
            if (newSize >= doubled)
            {
                grown = newSize;
            }
            else
            {
                grown = doubled;
            }
            newSize = grown;
            if (newSize > 512)
            {
                if (newSize < 1024)
                {
                    newSize = 1024;
                }
                else if (newSize < 2048)
                {
                    newSize = 2048;
                }
                else
                {
                    if (newSize >= 4096)
                    {
                        rounded = newSize;
                    }
                    else
                    {
                        rounded = 4096;
                    }
                    newSize = rounded;
                }
            }
        }
        return newSize;
    }

    internal static int _Min(int a, int b)
    {
        int result;
        if (a <= b)
        {
            result = a;
        }
        else
        {
            result = b;
        }
        return result;
    }

    /// <summary>
    /// Releases whatever the buffer held, then adopts pData with aCount as capacity. shouldDelete
    /// sets the owned flag, which later release and overlap checks read.
    /// </summary>
    internal static unsafe void duq(AllocByteBuffer* a, sbyte* pData, int aCount, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool shouldDelete)
    {
        CharBufferRelease(a);
        *(int*)((nint)a + 12) = (int)pData;
        *(int*)((nint)a + 8) = aCount;
        *(bool*)((nint)a + 16) = shouldDelete;
    }
    
    /// <summary>
    /// Succeeds at once when capacity already covers newSize. Otherwise it allocates a larger
    /// block, copies up to dataCount bytes across, releases the old block and marks the new one
    /// owned. If allocation fails, it returns false and leaves the old buffer and its fields
    /// untouched.
    /// </summary>
    [return : global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool CharBufferReserve(AllocByteBuffer* a, int newSize, int dataCount)
    {
        int grown;
        int size;
        sbyte* buffer;
        uint oldData;
        int rounded;
        int doubled;
        int capacity;
        int count;
        
        capacity = *(int*)((nint)a + 8);
        if (capacity >= newSize)
        {
            return true;
        }
        size = newSize;
        // A zero capacity skips the growth rule, so a first reservation gets exactly newSize
        // bytes.
        if (capacity > 0)
        {
            doubled = capacity * 2;
            if (newSize >= doubled)
            {
                grown = size;
            }
            else
            {
                grown = doubled;
            }
            size = grown;
            if (size > 512)
            {
                if (size < 1024)
                {
                    size = 1024;
                }
                else if (size < 2048)
                {
                    size = 2048;
                }
                else
                {
                    if (size >= 4096)
                    {
                        rounded = size;
                    }
                    else
                    {
                        rounded = 4096;
                    }
                    size = rounded;
                }
            }
        }
        buffer = CharAllocate((ByteBufferAllocator*)a, size);
        if (buffer == null)
        {
            return false;
        }
        // The copy is capped at the new size, so a dataCount larger than the block cannot overrun
        // it.
        oldData = (uint)(*(int*)((nint)a + 12));
        if (oldData != 0u && dataCount > 0)
        {
            if (dataCount <= size)
            {
                count = dataCount;
            }
            else
            {
                count = size;
            }
            memmove((void*)buffer, (void*)oldData, (uint)count);
        }
        // Release happens only after the copy, because the copy reads from the old block.
        CharBufferRelease(a);
        *(int*)((nint)a + 12) = (int)buffer;
        *(int*)((nint)a + 8) = size;
        *(sbyte*)((nint)a + 16) = 1;
        return true;
    }

    internal static unsafe sbyte* dus(AllocByteBuffer* a)
    {
        return (sbyte*)*(int*)((nint)a + 12);
    }

    internal static unsafe int dut(AllocByteBuffer* a)
    {
        return *(int*)((nint)a + 8);
    }

    /// <summary>
    /// Reserves newLen + 1 bytes and preserves length + 1 bytes, so the terminator survives the
    /// move. DStringSyncBuffer then refreshes the cached pointer and capacity at offsets 32 and 28.
    /// </summary>
    [return : global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool DStringReserve(DString* a, int newLen)
    {
        if (*(int*)((nint)a + 28) >= newLen)
        {
            return true;
        }
        // Example: length 10 and newLen 20 reserve 21 bytes and carry 11 across, text plus
        // terminator.
        if (!CharBufferReserve((AllocByteBuffer*)((nint)a + 4), newLen + 1, *(int*)((nint)a + 24) + 1))
        {
            return false;
        }
        DStringSyncBuffer(a);
        return true;
    }

    internal static int MinP(int a, int b)
    {
        int result;
        if (a >= b)
        {
            result = b;
        }
        else
        {
            result = a;
        }
        return result;
    }
    
    /// <summary>
    /// Releases the embedded buffer and zeroes the cached pointer, capacity and length, so the next
    /// DStringReserve allocates from scratch.
    /// </summary>
    internal static unsafe void DStringFree(DString* a)
    {
        CharBufferRelease((AllocByteBuffer*)((nint)a + 4));
        *(int*)((nint)a + 32) = 0;
        *(int*)((nint)a + 28) = 0;
        *(int*)((nint)a + 24) = 0;
    }

    /// <summary>
    /// Reads the Win32 SYSTEMTIME fields: year (0) to offset 0, month (2) to 2, day (6) to 3, and
    /// hour, minute and second (8, 10, 12) to 4, 5, 6. Day of week and milliseconds are not kept.
    /// </summary>
    internal static unsafe void dvs(DFileDate* a, _SYSTEMTIME* st)
    {
        *(sbyte*)((nint)a + 3) = (sbyte)(*(ushort*)((nint)st + 6));
        *(sbyte*)((nint)a + 2) = (sbyte)(*(ushort*)((nint)st + 2));
        *(ushort*)a = *(ushort*)st;
        *(sbyte*)((nint)a + 4) = (sbyte)(*(ushort*)((nint)st + 8));
        *(sbyte*)((nint)a + 5) = (sbyte)(*(ushort*)((nint)st + 10));
        *(sbyte*)((nint)a + 6) = (sbyte)(*(ushort*)((nint)st + 12));
    }

    /// <summary>
    /// Fills the same layout from a C tm. tm_year counts from 1900, so values under 500 get 1900
    /// added, e.g. 124 becomes 2024, while a stored value of 500 or more is kept as a full year.
    /// tm_mon starts at 0, so 1 is added.
    /// </summary>
    internal static unsafe void dvs(DFileDate* a, tm* t)
    {
        ushort year;
        
        *(sbyte*)((nint)a + 4) = (sbyte)(*(int*)((nint)t + 8));
        *(sbyte*)((nint)a + 5) = (sbyte)(*(int*)((nint)t + 4));
        *(sbyte*)((nint)a + 6) = (sbyte)(*(int*)t);
        year = (ushort)(*(int*)((nint)t + 20));
        *(ushort*)a = year;
        if (year < 500u)
        {
            *(short*)a = (short)(year + 1900);
        }
        *(sbyte*)((nint)a + 2) = (sbyte)((sbyte)(*(int*)((nint)t + 16)) + 1);
        *(sbyte*)((nint)a + 3) = (sbyte)(*(int*)((nint)t + 12));
    }

    /// <summary>
    /// Clears ten single-byte flags at offsets 0 through 9 and returns the block for chaining.
    /// </summary>
    internal static unsafe DFile.FlagBlock* dwc(DFile.FlagBlock* a)
    {
        *(sbyte*)a = 0;
        *(sbyte*)((nint)a + 1) = 0;
        *(sbyte*)((nint)a + 2) = 0;
        *(sbyte*)((nint)a + 3) = 0;
        *(sbyte*)((nint)a + 4) = 0;
        *(sbyte*)((nint)a + 5) = 0;
        *(sbyte*)((nint)a + 6) = 0;
        *(sbyte*)((nint)a + 7) = 0;
        *(sbyte*)((nint)a + 8) = 0;
        *(sbyte*)((nint)a + 9) = 0;
        return a;
    }

    /// <summary>
    /// Returns the error recorded at offset 40, which DFileRecordError sets only while it is still
    /// zero.
    /// </summary>
    internal static unsafe int DFileGetError(DFile* a)
    {
        return *(int*)((nint)a + 40);
    }

    /// <summary>
    /// Offset 152 is the text pointer of the name DString at 120 (120 + 32), so this returns the
    /// file name text.
    /// </summary>
    internal static unsafe sbyte* dwi(DFile* a)
    {
        return (sbyte*)*(int*)((nint)a + 152);
    }

    /// <summary>
    /// Returns the current position at offset 48, which dws advances after each successful write.
    /// </summary>
    internal static unsafe long dwj(DFile* a)
    {
        return *(long*)((nint)a + 48);
    }

    /// <summary>
    /// dwh runs before the new handle, close flag and access bits are stored. File info is
    /// refreshed only for a handle other than -1, and the name is copied in last.
    /// </summary>
    internal static unsafe void dwk(DFile* a, sbyte* aName, void* handle, int access, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool fShouldClose)
    {
        dwh(a);
        *(int*)((nint)a + 8) = (int)handle;
        *(bool*)((nint)a + 12) = fShouldClose;
        DFileSetAccess(a, access);
        if (*(int*)((nint)a + 8) != -1)
        {
            RefreshFileInfo(a);
        }
        DStringAssignText((DString*)((nint)a + 120), aName);
    }

    /// <summary>
    /// Same setup as the named overload, but leaves the name DString as it was.
    /// </summary>
    internal static unsafe void dwk(DFile* a, void* handle, int access, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool fShouldClose)
    {
        dwh(a);
        *(int*)((nint)a + 8) = (int)handle;
        *(bool*)((nint)a + 12) = fShouldClose;
        DFileSetAccess(a, access);
        if (*(int*)((nint)a + 8) != -1)
        {
            RefreshFileInfo(a);
        }
    }

    /// <summary>
    /// Decodes the access bits into flag bytes: bit 1 read (31), bit 2 write (32), bits 2 and 4
    /// together (33), bit 32 (34) and bit 256 (37). Bytes 35 and 36 are derived from several bits.
    /// Example: access 1 gives read 1, write 0 and byte 35 set; access 6 sets write and byte 33.
    /// </summary>
    internal static unsafe void DFileSetAccess(DFile* a, int access)
    {
        int readFlag;
        int writeBits;
        byte canWrite;
        int writeValue;
        int readWrite;
        int flag;
        
        readFlag = access & 1;
        *(sbyte*)((nint)a + 31) = (sbyte)readFlag;
        writeBits = access & 2;
        if (writeBits == 0)
        {
            writeValue = 0;
        }
        else
        {
            writeValue = 1;
        }
        canWrite = (byte)writeValue;
        *(byte*)((nint)a + 32) = canWrite;

        readWrite = (((access & 6) != 6) ? 0 : 1);

        *(sbyte*)((nint)a + 33) = (sbyte)readWrite;

        flag = access >>> 5 & 1;
        *(sbyte*)((nint)a + 34) = (sbyte)flag;

        flag = access >>> 8 & 1;
        *(sbyte*)((nint)a + 37) = (sbyte)flag;

        // Bytes 35 and 36 start cleared and are only ever set afterwards. Byte 35 is set when
        // writing is off or bit 128 or 1024 is present. Byte 36 is set for bit 64, or for bit 1024
        // when writing is off.
        flag = 0;
        *(sbyte*)((nint)a + 35) = (sbyte)flag;
        *(sbyte*)((nint)a + 36) = (sbyte)flag;
        if (canWrite == 0)
        {
            *(sbyte*)((nint)a + 35) = (sbyte)1;
        }
        if ((access & 64) != 0)
        {
            *(sbyte*)((nint)a + 36) = (sbyte)1;
        }
        if ((access & 128) != 0)
        {
            *(sbyte*)((nint)a + 35) = (sbyte)1;
        }
        if ((access & 1024) != 0)
        {
            *(sbyte*)((nint)a + 35) = (sbyte)1;
            if (canWrite == 0)
            {
                *(sbyte*)((nint)a + 36) = (sbyte)1;
            }
        }
        if (writeBits == 0)
        {
            *(sbyte*)((nint)a + 35) = (sbyte)1;
        }
        *(int*)((nint)a + 16) = access;
    }


    /// <summary>
    /// The extra call on the name buffer at offset 152 is made only when offset 13 and the write
    /// flag are both set and the name contains TempFileMarker. The state flags are cleared
    /// afterwards in every case.
    /// </summary>
    internal static unsafe void DFileClose(DFile* a)
    {
        sbyte* marker;
        int found;
        
        // The handle is closed before the name check, so any later call on the name is made after
        // the file is no longer held open by this object.
        CloseFileHandle(a);
        if (*(byte*)((nint)a + 13) != 0 && *(byte*)((nint)a + 32) != 0)
        {
            marker = TempFileMarker;
            if (Find((DString*)((nint)a + 120), marker, 0) < 0)
            {
                found = 0;
            }
            else
            {
                found = 1;
            }
            if ((byte)found != 0)
            {
                RemoveFile(*(sbyte**)((nint)a + 152));
            }
        }
        *(sbyte*)((nint)a + 29) = (sbyte)0;
        *(int*)((nint)a + 16) = 0;
    }

    /// <summary>
    /// An open file is one whose handle at offset 8 is not -1; dxa gives the same answer.
    /// </summary>
    internal static unsafe int DFileIsOpen(DFile* a)
    {
        int result;
        if (*(int*)((nint)a + 8) == -1)
        {
            result = 0;
        }
        else
        {
            result = 1;
        }
        return result;
    }

    /// <summary>
    /// Returns -1 without writing when the write flag is off or the handle is -1. A non-negative
    /// count advances the position, and the size at 112 keeps the highest position reached.
    /// Example: position 100, size 120, and 50 bytes written give position 150 and size 150.
    /// </summary>
    internal static unsafe long dws(DFile* a, void* buf, long len)
    {
        long written;
        long position;
        
        if (*(byte*)((nint)a + 32) != 0)
        {
            if (*(int*)((nint)a + 8) == -1)
            {
                return -1;
            }
            written = WriteBytesCore(a, buf, len);
            if (written >= 0)
            {
                *(long*)((nint)a + 48) = *(long*)((nint)a + 48) + written;
            }
            position = *(long*)((nint)a + 48);
            if (*(long*)((nint)a + 112) < position)
            {
                *(long*)((nint)a + 112) = position;
            }
            return written;
        }
        return -1;
    }
    
    /// <summary>
    /// Returns the size at offset 112, the highest position dws has written up to.
    /// </summary>
    internal static unsafe long dwt(DFile* a)
    {
        return *(long*)((nint)a + 112);
    }

    /// <summary>
    /// Keeps the first error only: once offset 40 is non-zero, later failures do not overwrite it.
    /// </summary>
    internal static unsafe void DFileRecordError(DFile* a)
    {
        if (*(int*)((nint)a + 40) == 0)
        {
            *(int*)((nint)a + 40) = (int)GetLastError();
        }
    }

    internal static unsafe int dxa(DFile* a)
    {
        int result;
        if (*(int*)((nint)a + 8) == -1)
        {
            result = 0;
        }
        else
        {
            result = 1;
        }
        return result;
    }

    /// <summary>
    /// The flag at offset 34 is turned off only for the duration of DFileOpen and then restored. The
    /// result is 0, or -1 (~0) when the handle ended up as -1.
    /// </summary>
    internal static unsafe int dxm(DFile* a)
    {
        int result;
        
        // The existing handle is closed before DFileOpen runs, so reopening does not leave a
        // second handle behind.
        CloseFileHandle(a);
        bool saved = *(byte*)((nint)a + 34) != 0;
        *(sbyte*)((nint)a + 34) = 0;
        DFileOpen(a);
        *(bool*)((nint)a + 34) = saved;
        result = 0;
        if (*(int*)((nint)a + 8) == -1)
        {
            result = ~result;
        }
        return result;
    }

    /// <summary>
    /// True when ReadFileAttributes returns anything other than uint.MaxValue.
    /// </summary>
    [return : global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool dxz(sbyte* fn)
    {
        int exists;
        if (ReadFileAttributes(fn) != uint.MaxValue)
        {
            exists = 1;
        }
        else
        {
            exists = 0;
        }
        return exists != 0;
    }
    
    /// <summary>
    /// Reports true when the attributes were read and bit 4 (value 16) is clear. An unreadable path
    /// returns false.
    /// </summary>
    [return : global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool dya(sbyte* fn)
    {
        uint attributes;
        uint notDirectory;
        
        attributes = ReadFileAttributes(fn);
        if (attributes == uint.MaxValue)
        {
            return false;
        }
        notDirectory = ~(attributes >> 4) & 1u;
        return (byte)notDirectory != 0;
    }

    /// <summary>
    /// Copies both 32-bit halves of the FILETIME.
    /// </summary>
    internal static unsafe void dyg(_FILETIME* dest, _FILETIME* source)
    {
        *(int*)((nint)dest + 4) = *(int*)((nint)source + 4);
        *(int*)dest = *(int*)source;
    }

    /// <summary>
    /// Copies the three FILETIMEs from BY_HANDLE_FILE_INFORMATION: creation (4) to 12, last access
    /// (12) to 4, and last write (20) to 20. It then sets all four presence bytes at offsets 0 to
    /// 3.
    /// </summary>
    internal static unsafe void dyj(FileTimes* a, _BY_HANDLE_FILE_INFORMATION* bhfi)
    {
        *(int*)((nint)a + 12 + 4) = *(int*)((nint)bhfi + 4 + 4);
        *(int*)((nint)a + 12) = *(int*)((nint)bhfi + 4);
        *(int*)((nint)a + 20 + 4) = *(int*)((nint)bhfi + 20 + 4);
        *(int*)((nint)a + 20) = *(int*)((nint)bhfi + 20);
        *(int*)((nint)a + 4 + 4) = *(int*)((nint)bhfi + 12 + 4);
        *(int*)((nint)a + 4) = *(int*)((nint)bhfi + 12);
        *(sbyte*)((nint)a + 2) = (sbyte)1;
        *(sbyte*)((nint)a + 1) = (sbyte)1;
        *(sbyte*)((nint)a + 3) = (sbyte)1;
        *(sbyte*)a = (sbyte)1;
    }

    /// <summary>
    /// The handle is read before dwh runs, so the caller receives the handle that was held
    /// beforehand.
    /// </summary>
    internal static unsafe void* dyk(DFile* a)
    {
        int handle;
        
        handle = *(int*)((nint)a + 8);
        dwh(a);
        return (void*)handle;
    }
    
    /// <summary>
    /// Always reports true.
    /// </summary>
    [return : global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool dyl(DFile* a)
    {
        return true;
    }

    /// <summary>
    /// Returns the read flag that DFileSetAccess stores from access bit 1.
    /// </summary>
    [return : global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool dym(DFile* a)
    {
        return *(byte*)((nint)a + 31) != 0;
    }

    /// <summary>
    /// Returns the write flag that DFileSetAccess stores from access bit 2.
    /// </summary>
    [return : global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool dyn(DFile* a)
    {
        return *(byte*)((nint)a + 32) != 0;
    }

    /// <summary>
    /// Runs fcd on the string first, then dyq's check for a trailing backslash.
    /// </summary>
    internal static unsafe void dyr(DString* s)
    {
        fcd(s);
        dyq(s);
    }

    /// <summary>
    /// Returns the text pointer at offset 20; the length is at 24.
    /// </summary>
    internal static unsafe char* dyw(DWString* a)
    {
        return (char*)*(int*)((nint)a + 20);
    }

    internal static unsafe int dyx(DWString* a)
    {
        return *(int*)((nint)a + 24);
    }

    /// <summary>
    /// Calls feh with -1 only when the string is longer than 3 and dyy returns a backslash. A
    /// 3-byte string such as "C:\" is left unchanged.
    /// </summary>
    internal static unsafe void dyq(DString* s)
    {
        if (*(int*)((nint)s + 24) > 3 && dyy(s) == '\\')
        {
            feh(s, -1);
        }
    }

    /// <summary>
    /// Copy-assign form: FileDateCopy does the work, and a is returned for chaining.
    /// </summary>
    internal static unsafe dtsFileDate* dyz(dtsFileDate* a, dtsFileDate* other)
    {
        FileDateCopy(a, other);
        return a;
    }

    /// <summary>
    /// Zeroes every field before FileDateCopy fills it, so fields FileDateCopy does not set read as
    /// zero.
    /// </summary>
    internal static unsafe DFileDate* dza(DFileDate* a, dtsFileDate* other)
    {
        *(short*)a = 0;
        *(sbyte*)((nint)a + 2) = 0;
        *(sbyte*)((nint)a + 3) = 0;
        *(sbyte*)((nint)a + 4) = 0;
        *(sbyte*)((nint)a + 5) = 0;
        *(sbyte*)((nint)a + 6) = 0;
        FileDateCopy((dtsFileDate*)a, other);
        return a;
    }

    /// <summary>
    /// Returns the raw handle at offset 8 without changing ownership, unlike dyk.
    /// </summary>
    internal static unsafe void* dzb(DFile* a)
    {
        return (void*)*(int*)((nint)a + 8);
    }

    /// <summary>
    /// False when bcj is null; otherwise the byte at offset 1546 of bcj decides.
    /// </summary>
    [return : global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool dzc()
    {
        int enabled;
        if (bcj != null && *(byte*)((nint)bcj + 1546) != 0)
        {
            enabled = 1;
        }
        else
        {
            enabled = 0;
        }
        return (byte)enabled != 0;
    }

    /// <summary>
    /// Copies a ju when the source length at offset 512 is under 512, then writes the terminator at
    /// that length. An over-long source leaves a unchanged.
    /// </summary>
    internal static unsafe void dzd(ju* a, ju* other)
    {
        int length;
        
        length = *(int*)((nint)other + 512);
        if (length < 512)
        {
            memmove((void*)a, (void*)other, (uint)length);
            *(int*)((nint)a + 512) = *(int*)((nint)other + 512);

            *(sbyte*)(*(int*)((nint)a + 512) + (nint)a) = 0;
        }
    }

    /// <summary>
    /// Same copy as dzd, returning a for chaining.
    /// </summary>
    internal static unsafe ju* dze(ju* a, ju* other)
    {
        int length;
        
        length = *(int*)((nint)other + 512);
        if (length < 512)
        {
            memmove((void*)a, (void*)other, (uint)length);
            *(int*)((nint)a + 512) = *(int*)((nint)other + 512);
            *(sbyte*)(*(int*)((nint)a + 512) + (nint)a) = 0;
        }
        return a;
    }

    /// <summary>
    /// Copies the long at 24 and both ju messages (at 32 and at 548, each 516 bytes with its
    /// length) under the 512-byte rule. It then copies the remaining fields at 0, 8, 20 and 16.
    /// </summary>
    internal static unsafe void dzf(DFileException* a, DFileException* other)
    {
        *(long*)((nint)a + 24) = *(long*)((nint)other + 24);
        ju* target;
        ju* source;
        int length;
        int copied;
        
        source = (ju*)((nint)other + 32);
        target = (ju*)((nint)a + 32);
        length = *(int*)((nint)source + 512);
        if (length < 512)
        {
            memmove((void*)target, (void*)source, (uint)length);
            copied = *(int*)((nint)source + 512);
            *(int*)((nint)target + 512) = copied;
            *(sbyte*)(copied + (nint)target) = 0;
        }
        source = (ju*)((nint)other + 548);
        target = (ju*)((nint)a + 548);
        length = *(int*)((nint)source + 512);
        if (length < 512)
        {
            memmove((void*)target, (void*)source, (uint)length);
            copied = *(int*)((nint)source + 512);
            *(int*)((nint)target + 512) = copied;
            *(sbyte*)(copied + (nint)target) = 0;
        }
        *(long*)a = *(long*)other;
        *(long*)((nint)a + 8) = *(long*)((nint)other + 8);
        *(byte*)((nint)a + 20) = *(byte*)((nint)other + 20);
        *(int*)((nint)a + 16) = *(int*)((nint)other + 16);
    }
    
    /// <summary>
    /// Zeroes every field, including both message terminators and lengths, before dzl and dzf. A
    /// message too long to copy therefore stays empty rather than holding garbage.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName]
    internal static unsafe DFileException* dzg(DFileException* a, DFileException* other)
    {
        *(long*)a = 0L;
        *(long*)((nint)a + 8) = 0L;
        *(int*)((nint)a + 16) = 0;
        *(sbyte*)((nint)a + 20) = (sbyte)0;
        *(long*)((nint)a + 24) = 0L;
        *(sbyte*)((nint)a + 32) = (sbyte)0;
        *(int*)((nint)a + 32 + 512) = 0;
        *(sbyte*)((nint)a + 548) = (sbyte)0;
        *(int*)((nint)a + 548 + 512) = 0;
        dzl(a);
        dzf(a, other);
        return a;
    }

    /// <summary>
    /// A non-null s replaces the message at 32 through dzn and sets the flag at 20. A null s only
    /// empties the message and leaves the flag as it was.
    /// </summary>
    internal static unsafe void dzh(DFileException* a, sbyte* s)
    {
        ju* message;
        
        if (s != default(void*))
        {
            message = (ju*)((nint)a + 32);
            *(sbyte*)message = (sbyte)0;
            *(int*)((nint)message + 512) = 0;
            dzn(message, s);
            *(sbyte*)((nint)a + 20) = (sbyte)1;
        }
        else
        {
            *(sbyte*)((nint)a + 32) = (sbyte)0;
            *(int*)((nint)a + 32 + 512) = 0;
        }
    }

    /// <summary>
    /// Maps a numeric code to a category at offset 16: 2 or 3 give 1, 5 gives 2, 112 gives 3, 59 or
    /// 64 give 4, and every other value, including 0, gives 6.
    /// </summary>
    internal static unsafe void dzi(DFileException* a, long code)
    {
        if (code == 2L || code == 3L)
        {
            *(int*)((nint)a + 16) = 1;
        }
        else if (code == 5L)
        {
            *(int*)((nint)a + 16) = 2;
        }
        else if (code == 59L || code == 64L)
        {
            *(int*)((nint)a + 16) = 4;
        }
        else if (code == 112L)
        {
            *(int*)((nint)a + 16) = 3;
        }
        else
        {
            *(int*)((nint)a + 16) = 6;
        }
    }

    /// <summary>
    /// Stores the code, sets the flag at 20 only for a non-zero code, then categorizes it. Example:
    /// v = 0 clears the flag yet still sets category 6.
    /// </summary>
    internal static unsafe void dzj(DFileException* a, long v)
    {
        *(long*)((nint)a + 24) = v;
        int hasCode;
        if (v != 0L)
        {
            hasCode = 1;
        }
        else
        {
            hasCode = 0;
        }
        *(sbyte*)((nint)a + 20) = (sbyte)hasCode;
        dzi(a, v);
    }

    /// <summary>
    /// Empties a ju: zero terminator at byte 0 and length 0 at offset 512.
    /// </summary>
    internal static unsafe ju* dzk(ju* a)
    {
        *(sbyte*)a = 0;
        *(int*)((nint)a + 512) = 0;
        return a;
    }

    /// <summary>
    /// Resets every field and both messages to empty, leaving the category at 0, a value dzi never
    /// assigns.
    /// </summary>
    internal static unsafe void dzl(DFileException* a)
    {
        *(long*)((nint)a + 24) = 0L;
        *(sbyte*)((nint)a + 32) = 0;
        *(int*)((nint)a + 32 + 512) = 0;
        *(sbyte*)((nint)a + 548) = 0;
        *(int*)((nint)a + 548 + 512) = 0;
        *(long*)a = 0L;
        *(long*)((nint)a + 8) = 0L;
        *(sbyte*)((nint)a + 20) = 0;
        *(int*)((nint)a + 16) = 0;
    }
}
