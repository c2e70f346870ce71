internal unsafe partial class Module1
{
    internal static sbyte* dik(AutoDeleteTempFile* self) { return (sbyte*)(self->pYourFileName); }
    /// <summary>
    /// Bump-allocates from the node's data area, which starts 12 bytes past the node address. It
    /// returns null, leaving bytesUsed unchanged, when the remaining room is smaller than nBytes.
    /// For example, with chunkSize 100, bytesUsed 90 and nBytes 20, only 10 bytes are left, so the
    /// call fails.
    /// </summary>
    internal static sbyte* din(MemoryStreamSuballocator.BlockAllocatorNode* self, int nBytes) 
    {
        int bytesUsed = self->bytesUsed;
        if (self->chunkSize - bytesUsed < nBytes)
            return null;
        sbyte* p = (sbyte*)self + 12 + bytesUsed;
        self->bytesUsed = bytesUsed + nBytes;
        return p;
    }

    /// <summary>
    /// Free room left in the node, which is chunkSize minus bytesUsed.
    /// </summary>
    internal static int dio(MemoryStreamSuballocator.BlockAllocatorNode* self) { return self->chunkSize - self->bytesUsed; }
    /// <summary>
    /// Address of a byte offset inside the node's data area, past the same 12-byte header that din
    /// skips. The offset is not checked against chunkSize.
    /// </summary>
    internal static sbyte* diq(MemoryStreamSuballocator.BlockAllocatorNode* self, int offset) { return (sbyte*)self + 12 + offset; }
    internal static void diu(MemoryStreamSuballocator.LightSubAllocator* self) { dix(self); }
    /// <summary>
    /// Serves every request from pCurrent, the head of a singly linked list of nodes. The first
    /// call creates a node of defaultSize. When the head is too full, a new node is pushed in front
    /// of it, and space left over in older nodes is not used again by this method.
    /// </summary>
    internal static sbyte* div(MemoryStreamSuballocator.LightSubAllocator* self, int aSize)
    {
        if (self->pCurrent == null)
        {
            uint defaultSize = self->defaultSize;
            IAllocator* allocator = self->pAlloc;
            MemoryStreamSuballocator.BlockAllocatorNode* node = dip(defaultSize, allocator);
            node->pNextNode = self->pCurrent;
            node->bytesUsed = 0;
            self->pCurrent = node;
        }
        // This can be null even right after the first node is created, when aSize is larger than
        // defaultSize, so the request falls through to the sizing path below.
        sbyte* result = din(self->pCurrent, aSize);
        if (result == null)
        {
            int size = aSize;
            uint defaultSize = self->defaultSize;
            // The new node's size is the larger of aSize and defaultSize, so an oversized request
            // gets a node exactly its size. For example, with defaultSize 4096 and aSize 5000, a
            // 5000-byte node is made, and din then fills it completely.
            if (aSize <= (int)defaultSize)
                size = (int)self->defaultSize;
            IAllocator* allocator = self->pAlloc;
            MemoryStreamSuballocator.BlockAllocatorNode* node = dip((uint)size, allocator);
            node->pNextNode = self->pCurrent;
            node->bytesUsed = 0;
            self->pCurrent = node;
            result = din(node, aSize);
        }
        return result;
    }
    /// <summary>
    /// Single pointers are not given back here. Their bytes stay inside their node.
    /// </summary>
    internal static void diw(MemoryStreamSuballocator.LightSubAllocator* self, void* ptr) { }
    /// <summary>
    /// Pushes a fresh empty node of exactly size bytes in front of pCurrent, whether or not the
    /// current node still has room.
    /// </summary>
    internal static void diy(MemoryStreamSuballocator.LightSubAllocator* self, int size)
    {
        IAllocator* allocator = self->pAlloc;
        MemoryStreamSuballocator.BlockAllocatorNode* node = dip((uint)size, allocator);
        node->pNextNode = self->pCurrent;
        node->bytesUsed = 0;
        self->pCurrent = node;
    }
    internal static bool dja(CMemoryStream* self) { return doh((MemoryStreamSuballocator.en*)&self->blocks); }
    /// <summary>
    /// Besides handing the blocks to dpo, this clears size, curPos and maxSize. djg below keeps the
    /// blocks and maxSize.
    /// </summary>
    internal static void djb(CMemoryStream* self)
    {
        dpo((ez*)&self->blocks);
        self->size = 0;
        self->curPos = 0;
        self->maxSize = 0;
    }
    internal static int dje(CMemoryStream* self) { return dof((MemoryStreamSuballocator.en*)&self->blocks); }
    internal static sbyte* djf(CMemoryStream* self, int iBlock) { return doe((MemoryStreamSuballocator.en*)&self->blocks, iBlock); }
    /// <summary>
    /// Logical reset only. The block storage and maxSize are left as they are.
    /// </summary>
    internal static void djg(CMemoryStream* self)
    {
        self->curPos = 0;
        self->size = 0;
    }
    internal static long djh(CMemoryStream* self) { return self->size; }
    /// <summary>
    /// Narrows the 64-bit size to int.
    /// </summary>
    internal static int dji(CMemoryStream* self) { return (int)self->size; }
    internal static long djj(CMemoryStream* self) { return self->curPos; }
    /// <summary>
    /// Reads at curPos and moves it forward, narrowing len to int first.
    /// </summary>
    internal static int djk(CMemoryStream* self, void* vdest, long len) { return djl(self, &self->curPos, vdest, (int)len); }
    /// <summary>
    /// Copies up to len bytes starting at *aPos, one block of chunkSize bytes at a time, and moves
    /// *aPos forward by each copied piece.
    /// </summary>
    internal static int djl(CMemoryStream* self, long* aPos, void* vdest, int len)
    {
        sbyte* dest = (sbyte*)vdest;
        long start = *aPos;
        long size = self->size;
        // Clamps the request to the bytes between the start position and size. A start beyond size
        // makes len negative, and the call returns -1.
        if (*aPos + len > size) len = (int)(size - start);
        if (len < 0) return -1;
        // The clamped length is what gets returned, so a read at exactly size returns 0 and copies
        // nothing.
        int result = len;
        while (len > 0)
        {
            int chunkSize = self->chunkSize;
            long pos = *aPos;
            // Maps the absolute position to a block and an offset within it. For example, with
            // chunkSize 512, pos 1000 and len 100, this gives block 1, offset 488, so 24 bytes are
            // copied, then block 2 at offset 0 gives the other 76.
            int block = (int)(pos / chunkSize);
            int offset = (int)(pos % chunkSize);
            int available = chunkSize - offset;
            int count;
            if (len >= available) count = available; else count = len;
            // Returns -1 when the block index reaches the block count. Any earlier pieces have
            // already been copied and *aPos already moved by then.
            if (block >= dof((MemoryStreamSuballocator.en*)&self->blocks)) return -1;
            sbyte* data = doe((MemoryStreamSuballocator.en*)&self->blocks, block);
            memmove((void*)dest, (void*)(data + offset), (uint)count);
            *aPos += count;
            dest += count;
            len -= count;
        }
        return result;
    }
    internal static int djm(CMemoryStream* self, void* vdata, long len) { return djn(self, &self->curPos, vdata, len); }
    /// <summary>
    /// Accepts any position from 0 up to and including size, so seeking to the end is allowed. On
    /// success it returns 0. Otherwise it returns -1 and curPos is left unchanged.
    /// </summary>
    internal static int djo(CMemoryStream* self, long aPos)
    {
        if (aPos <= self->size && aPos >= 0L)
        {
            self->curPos = aPos;
            return 0;
        }
        return -1;
    }
    internal static bool djq(CMemoryStream* self) { return true; }
    internal static bool djr(CMemoryStream* self) { return true; }
    internal static bool djs(CMemoryStream* self) { return true; }
    internal static sbyte* djx(CCharBufferBase64* self) { return (sbyte*)self->buffer; }
    internal static int djy(CCharBufferBase64* self) { return self->bytes; }
    /// <summary>
    /// False only when x_buffer holds no allocation while buffer is non-null. dnc uses this to
    /// decide whether to call djz first.
    /// </summary>
    internal static bool dkb(CCharBufferBase64* self)
    {
        int hasAlloc = (self->x_buffer.pDataAlloc == null) ? 0 : 1;
        int result = ((byte)hasAlloc == 0 && self->buffer != null) ? 0 : 1;
        return (byte)result != 0;
    }
    /// <summary>
    /// Passes x_buffer to dtq, then clears the buffer pointer and byte count held in this object.
    /// </summary>
    internal static void dkc(CCharBufferBase64* self)
    {
        dtq((eu*)&self->x_buffer);
        self->buffer = null;
        self->bytes = 0;
    }
    internal static bool dkf(CReader64* self) { return true; }
    /// <summary>
    /// True when x_buffer's pDataAlloc is set.
    /// </summary>
    internal static bool dkh(CReader64* self)
    {
        int hasAlloc = (self->x_buffer.pDataAlloc == null) ? 0 : 1;
        return (byte)hasAlloc != 0;
    }
    internal static void dki(CReader64* self) { self->curPos = 0; }
    /// <summary>
    /// Sets the used length only when v does not exceed the capacity in bytes. Larger values are
    /// ignored without notice.
    /// </summary>
    internal static void dkj(CReader64* self, int v) { if (v <= self->bytes) self->bytesUsed = v; }
    internal static int dkk(CReader64* self) { return self->bytesUsed; }
    /// <summary>
    /// Unread bytes, meaning bytesUsed minus curPos, floored at 0 when the position is at or past
    /// the end.
    /// </summary>
    internal static int dkl(CReader64* self)
    {
        int bytesUsed = self->bytesUsed;
        int curPos = self->curPos;
        if (bytesUsed > curPos) return bytesUsed - curPos;
        return 0;
    }
    internal static sbyte dkn(CReader64* self) { return dkm(self); }
    /// <summary>
    /// Builds a little-endian 32-bit value from four successive dkm reads. The fourth read happens
    /// inside the return expression, after b0 to b2. For example, the bytes 01 02 03 04 give
    /// 0x04030201.
    /// </summary>
    internal static int dko(CReader64* self)
    {
        byte b0 = (byte)dkm(self);
        byte b1 = (byte)dkm(self);
        byte b2 = (byte)dkm(self);
        return ((((byte)dkm(self) << 8) | b2) << 16) | (b1 << 8) | b0;
    }
    internal static void dkq(CReader64* self)
    {
        self->bytesUsed = 0;
        self->curPos = 0;
    }
    internal static long dkr(CReader64* self) { return self->curPos; }
    /// <summary>
    /// Only positions below bytesUsed are accepted. Any other value leaves curPos as it was.
    /// </summary>
    internal static void dku(CReader64* self, int pos) { if (pos < self->bytesUsed) self->curPos = pos; }
    /// <summary>
    /// Requires 0 &lt;= pos &lt; bytesUsed, so a position equal to bytesUsed is rejected just like
    /// a negative one.
    /// </summary>
    internal static void dkv(CReader64* self, long pos) { if (pos >= 0L && pos < self->bytesUsed) self->curPos = (int)pos; }
    internal static bool dkx(CReader64* self) { return false; }
    /// <summary>
    /// Low byte first, then high byte.
    /// </summary>
    internal static void dld(CCharWriteBuffer64* self, short s) { dla(self, (sbyte)s); dla(self, (sbyte)((ushort)s >> 8)); }
    internal static void dle(CCharWriteBuffer64* self, int v) { dlf(self, v); }
    /// <summary>
    /// Writes the int in little-endian order as two 16-bit halves, each low byte first. For
    /// example, 0x12345678 is written as 78 56 34 12.
    /// </summary>
    internal static void dlf(CCharWriteBuffer64* self, int s)
    {
        short low = (short)s;
        dla(self, (sbyte)low);
        dla(self, (sbyte)((ushort)low >> 8));
        short high = (short)((ulong)s >> 16);
        dla(self, (sbyte)high);
        dla(self, (sbyte)((ushort)high >> 8));
    }
    internal static long dlh(CCharWriteBuffer64* self) { return self->proxyPos; }
    /// <summary>
    /// Moves proxyPos and sets curPos back to 0. dlj does the same for a long, narrowing it to int.
    /// </summary>
    internal static void dli(CCharWriteBuffer64* self, int pos)
    {
        self->proxyPos = pos;
        self->curPos = 0;
    }
    internal static void dlj(CCharWriteBuffer64* self, long pos)
    {
        self->proxyPos = (int)pos;
        self->curPos = 0;
    }
    internal static void dlk(CCharWriteBuffer64* self) { }
    /// <summary>
    /// Raises bytesUsed to proxyPos when proxyPos is further along. It never lowers bytesUsed.
    /// </summary>
    internal static void dln(CCharWriteBuffer64* self)
    {
        int proxyPos = self->proxyPos;
        if (proxyPos > self->bytesUsed) self->bytesUsed = proxyPos;
    }
    /// <summary>
    /// Clears every read-state field, including the buffer fill and position.
    /// </summary>
    internal static void dlq(CReader64_From_Stream* self)
    {
        self->readFromShift = 0L;
        self->bDoneReading = 0;
        self->bHitEnd = 0;
        self->singlePos = 0L;
        self->bytesUsed = 0;
        self->curPos = 0;
    }
    internal static bool dls(CReader64_From_Stream* self) { return false; }
    /// <summary>
    /// Unlike dlq, this sets singlePos to -1 and keeps bytesUsed and curPos.
    /// </summary>
    internal static void dlu(CReader64_From_Stream* self)
    {
        self->readFromShift = 0L;
        self->singlePos = -1L;
        self->bDoneReading = 0;
        self->bHitEnd = 0;
    }
    /// <summary>
    /// Writes val as an unsigned base-128 varint: 7 bits per byte, low bits first, with the 0x80
    /// bit set on every byte but the last. For example, 300 becomes AC 02.
    /// </summary>
    internal static void dlv(CCharWriteBuffer64* self, ulong val)
    {
        if (val >= 128UL) 
            do 
            {
                // Casting to sbyte keeps the low 8 bits, and OR with -128 sets the top bit to mark
                // that more bytes follow.
                dla(self, (sbyte)((sbyte)val | -128));
                val >>= 7;
            } while (val >= 128UL);
        dla(self, (sbyte)val);
    }
    internal static bool dlz(CWriter64_to_Stream* self) { return false; }
    /// <summary>
    /// Absolute position is streamPos plus curPos. dmd uses nShiftedChars in place of curPos.
    /// </summary>
    internal static long dmc(CWriter64_to_Stream* self) { return self->curPos + self->streamPos; }
    internal static long dmd(CWriter64_to_Stream* self) { return self->nShiftedChars + self->streamPos; }
    /// <summary>
    /// When pos falls inside the window [streamPos, streamPos + rawBufferSize), only nShiftedChars
    /// changes. For example, with streamPos 1000, rawBufferSize 4096 and pos 1500, the offset is
    /// 500. Any other position runs dmh and then dmg to the new place.
    /// </summary>
    internal static void dme(CWriter64_to_Stream* self, long pos)
    {
        // bReallyUsed is set whenever there are shifted characters, before any move.
        if (self->nShiftedChars > 0) self->bReallyUsed = 1;
        long offset = pos - self->streamPos;
        if (offset >= 0L && offset < self->rawBufferSize)
        {
            // Going back to offset 0 while characters are shifted runs dmh before the offset is
            // reset.
            if (self->nShiftedChars > 0 && offset == 0L) dmh(self);
            self->nShiftedChars = (int)offset;
            return;
        }
        dmh(self);
        dmg(self, pos);
        self->nShiftedChars = self->curPos;
    }
    /// <summary>
    /// bytesUsed and streamPos are cleared before dmg is asked for position 0.
    /// </summary>
    internal static void dmf(CWriter64_to_Stream* self)
    {
        self->bytesUsed = 0;
        self->streamPos = 0L;
        dmg(self, 0L);
    }
    internal static void dmk(CWriter64_to_Stream* self)
    {
        if (self->nShiftedChars > 0) self->bReallyUsed = 1;
    }
    /// <summary>
    /// Runs dmh, moves with dmg to streamPos plus bytesUsed, then clears nShiftedChars.
    /// </summary>
    internal static void dml(CWriter64_to_Stream* self, int reserved)
    {
        if (self->nShiftedChars > 0) self->bReallyUsed = 1;
        dmh(self);
        dmg(self, self->bytesUsed + self->streamPos);
        self->nShiftedChars = 0;
    }
    /// <summary>
    /// Copies size bytes of text into the buffer after djz is called with size. bytesUsed is
    /// updated only if size fits within bytes, and curPos is not touched here. Null text or a size
    /// of 0 or less empties the reader instead.
    /// </summary>
    internal static void dmp(CReader64* self, sbyte* text, int size)
    {
        if (text != null && size > 0)
        {
            djz((CCharBufferBase64*)self, size);
            memmove(self->buffer, (void*)text, (uint)size);
            if (size <= self->bytes) self->bytesUsed = size;
        }
        else
        {
            self->bytesUsed = 0;
            self->curPos = 0;
        }
    }
    /// <summary>
    /// Copies another reader's used bytes and rewinds. Copying a reader onto itself is skipped, so
    /// the data is not overwritten by itself. Returns self so calls can be chained. dms is the same
    /// without a return value.
    /// </summary>
    internal static CReader64* dmr(CReader64* self, CReader64* other)
    {
        if (self != other)
        {
            djz((CCharBufferBase64*)self, other->bytesUsed);
            dmp(self, other->buffer, other->bytesUsed);
            self->curPos = 0;
        }
        return self;
    }
    internal static void dms(CReader64* self, CReader64* other)
    {
        if (self != other)
        {
            djz((CCharBufferBase64*)self, other->bytesUsed);
            dmp(self, other->buffer, other->bytesUsed);
            self->curPos = 0;
        }
    }
    /// <summary>
    /// Steps back one byte and returns the bytes left from the new position. For example, curPos 3
    /// and bytesUsed 10 give curPos 2 and a result of 8. At position 0 it returns -1 and nothing
    /// moves.
    /// </summary>
    internal static int dnb(CReader64* self)
    {
        int curPos = self->curPos;
        if (curPos <= 0) return -1;
        int newPos = curPos - 1;
        self->curPos = newPos;
        int bytesUsed = self->bytesUsed;
        if (bytesUsed > newPos) return bytesUsed - newPos;
        return 0;
    }
    internal static void dnc(CReader64* self, sbyte* s, int len)
    {
        // djz gets len + 1 only when dkb reports true. The copy is then clamped to the buffer's
        // byte capacity, and the reader is rewound.
        if (dkb((CCharBufferBase64*)self)) djz((CCharBufferBase64*)self, len + 1);
        int bytes = self->bytes;
        if (len > bytes) len = bytes;
        memmove(self->buffer, (void*)s, (uint)len);
        self->curPos = 0;
        if (len <= self->bytes) self->bytesUsed = len;
    }
    internal static void dne(CCharWriteBuffer64* self)
    {
        self->bytesUsed = 0;
        self->curPos = 0;
        self->proxyPos = 0;
    }
    /// <summary>
    /// Writes bytes at an absolute pos without changing bytesUsed or proxyPos. When pos + bytes
    /// reaches the capacity, dka is called with 5 bytes more than the end before copying.
    /// </summary>
    internal static void dnh(CCharWriteBuffer64* self, int pos, void* p, int bytes)
    {
        int end = bytes + pos;
        if (end >= self->bytes) dka((CCharBufferBase64*)self, (end + 5));
        memmove(self->buffer + pos, p, (uint)bytes);
    }
    /// <summary>
    /// Writes the element count as a 32-bit value, then each element with dlf. The count is read
    /// again after every element.
    /// </summary>
    internal static void dni(CCharWriteBuffer64* self, dz* array)
    {
        dlf(self, array->bytesUsed);
        int i = 0;
        int count = array->bytesUsed;
        if (0 < count) 
        {
            do
            {
                int* item;
                // Out-of-range indices fall back to the fallbackItem slot, as dow does.
                if (i >= 0 && i < count) item = array->data + i;
                else item = (int*)&array->fallbackItem;
                dlf(self, *item);
                i++;
                count = array->bytesUsed;
            } while (i < count);
        }
    }
    /// <summary>
    /// Scans to the zero terminator and passes length + 1, so the terminator is written too. For
    /// example, "abc" is sent as 4 bytes, and an empty string as 1.
    /// </summary>
    internal static void dnj(CCharWriteBuffer64* self, sbyte* s)
    {
        sbyte* end = s;
        if (*s != 0) 
            do end = (sbyte*)((byte*)end + 1);
            while (*end != 0);
        int length = (int)(end - s);
        dnk(self, s, length + 1);
    }
    /// <summary>
    /// The sbyte at offset 4 of the holder is its ownership flag. With bShouldRelease, the flag is
    /// set only for a non-null stream. Otherwise it is 0. In both branches dpg runs on the holder
    /// before the new pointer is stored, and all read state is then reset.
    /// </summary>
    internal static void dnp(CReader64_From_Stream* self, DStreamBase* pStream, bool bShouldRelease)
    {
        if (bShouldRelease) 
        {
            ef* holder = &self->pStream;
            dpg(holder);
            holder->pointer = pStream;
            int owns;
            if (pStream == null) owns = 0; else owns = 1;
            *((sbyte*)holder + 4) = (sbyte)owns;
        }
        else 
        {
            ef* holder = &self->pStream;
            dpg(holder);
            *((sbyte*)holder + 4) = 0;
            holder->pointer = pStream;
        }
        self->bytesUsed = 0;
        self->curPos = 0;
        self->readFromShift = 0L;
        self->bDoneReading = 0;
        self->bHitEnd = 0;
        self->singlePos = 0L;
    }
    /// <summary>
    /// Position is singlePos plus curPos.
    /// </summary>
    internal static long dnq(CReader64_From_Stream* self) { return self->curPos + self->singlePos; }
    internal static bool dnt(ef* self) { return (byte)(self->pointer == null ? 1 : 0) != 0; }
    /// <summary>
    /// Attaches p without ownership: dpg runs, then the flag at offset 4 is cleared before p is
    /// stored.
    /// </summary>
    internal static DStreamBase* dnu(ef* self, DStreamBase* p)
    {
        dpg(self);
        *((sbyte*)self + 4) = 0;
        self->pointer = p;
        return p;
    }
    /// <summary>
    /// Attaches p and marks it as owned whenever it is non-null.
    /// </summary>
    internal static DStreamBase* dnv(ef* self, DStreamBase* p)
    {
        dpg(self);
        self->pointer = p;
        int owns;
        if (p == null) owns = 0; else owns = 1;
        *((sbyte*)self + 4) = (sbyte)owns;
        return p;
    }
    internal static DStreamBase* dnw(ef* self) { return self->pointer; }
    internal static void dnx(ef* self) { dpg(self); }
    /// <summary>
    /// The flag and pointer are cleared before dpg runs. Then p is stored, with the ownership flag
    /// set when p is non-null.
    /// </summary>
    internal static ef* dny(ef* self, DStreamBase* p)
    {
        *((sbyte*)self + 4) = 0;
        self->pointer = null;
        dpg(self);
        self->pointer = p;
        int owns;
        if (p == null) owns = 0; else owns = 1;
        *((sbyte*)self + 4) = (sbyte)owns;
        return self;
    }
    internal static int dod(MemoryStreamSuballocator.en* self) { return 512; }
    internal static void dog(MemoryStreamSuballocator.en* self) { dpo((ez*)self); }
    internal static bool doh(MemoryStreamSuballocator.en* self)
    {
        if ((byte)(self->pData == null ? 1 : 0) != 0)
        {
            int hasAllocator;
            if (self->pAlloc == null) hasAllocator = 0; else hasAllocator = 1;
            if ((byte)hasAllocator != 0) 
                dpn((ez*)self);
            else 
            {
                MemoryStreamSuballocator.el* memory = (MemoryStreamSuballocator.el*)@new(112u);
                MemoryStreamSuballocator.el* list;
                try 
                {
                    if (memory != null) 
                        list = dpu(memory);
                    else list = null;
                }
                catch 
                {
                    delete(memory, 112u);
                    throw;
                }
                dpo((ez*)self);
                self->pData = list;
                int owns;
                if (list == null) owns = 0; else owns = 1;
                *((sbyte*)self + 12) = (sbyte)owns;
            }
        }
        return dpq(self->pData);
    }
    internal static IAllocator* don(NumUtils.es* self) { return self->pointer; }
    internal static void dop(NumUtils.es* self) { self->pointer = null; }
    internal static NumUtils.es* doq(NumUtils.es* self, IAllocator* p)
    {
        self->pointer = p;
        return self;
    }
    internal static bool dos(eu* self)
    {
        int hasData = (self->pDataAlloc == null) ? 0 : 1;
        return (byte)hasData != 0;
    }
    /// <summary>
    /// Swaps capacity, ownership flag and data pointer between the two objects, so each keeps a
    /// consistent set of all three.
    /// </summary>
    internal static void dot(eu* self, eu* other)
    {
        int count = self->byteCapacity;
        self->byteCapacity = other->byteCapacity;
        other->byteCapacity = count;
        bool useCustomAlloc = self->ownsData;
        self->ownsData = other->ownsData;
        other->ownsData = useCustomAlloc;
        sbyte* pDataAlloc = self->pDataAlloc;
        self->pDataAlloc = other->pDataAlloc;
        other->pDataAlloc = pDataAlloc;
    }
    internal static void dou(eu* self) { dtq(self); }
    /// <summary>
    /// Starts empty, and calls dsb only for a positive aSize. Returns self.
    /// </summary>
    internal static eu* dov(eu* self, int aSize)
    {
        self->byteCapacity = 0;
        self->pDataAlloc = null;
        self->ownsData = false;
        if (aSize > 0) dsb(self, aSize, true);
        return self;
    }
    /// <summary>
    /// Out-of-range indices get the address of fallbackItem, never null. Callers must check the range
    /// to tell this apart from a real element.
    /// </summary>
    internal static int* dow(dz* self, int i)
    {
        if (i >= 0 && i < self->bytesUsed) return self->data + i;
        return (int*)&self->fallbackItem;
    }
    /// <summary>
    /// Runs dpt, then frees the 112 bytes only when bit 0 of flags is set. The same pointer is
    /// returned in both cases.
    /// </summary>
    internal static void* dox(MemoryStreamSuballocator.el* self, uint flags)
    {
        dpt(self);
        if ((flags & 1) != 0) delete(self, 112u);
        return self;
    }
    /// <summary>
    /// Clears the flag and pointer without running dpg, unlike dnx.
    /// </summary>
    internal static void dpf(ef* self)
    {
        *((sbyte*)self + 4) = 0;
        self->pointer = null;
    }
    internal static IAllocator* dph(ek* self) { return self->pAlloc; }
    internal static bool dpi(ez* self)
    {
        int hasAllocator = (self->pAlloc == null) ? 0 : 1;
        return (byte)hasAllocator != 0;
    }
    internal static bool dpj(ez* self)
    {
        return (byte)(self->pData == null ? 1 : 0) != 0;
    }
    /// <summary>
    /// Runs dpo, then stores p and marks it owned when non-null.
    /// </summary>
    internal static MemoryStreamSuballocator.el* dpk(ez* self, MemoryStreamSuballocator.el* p)
    {
        dpo(self);
        self->pData = p;
        int owns;
        if (p == null) owns = 0; else owns = 1;
        *((sbyte*)self + 12) = (sbyte)owns;
        return p;
    }
    internal static MemoryStreamSuballocator.el* dpl(ez* self) { return self->pData; }
    /// <summary>
    /// Creates the list with dqh only when none is stored yet. Otherwise it returns the existing
    /// one unchanged.
    /// </summary>
    internal static MemoryStreamSuballocator.el* dpn(ez* self)
    {
        if (self->pData == null) 
        {
            MemoryStreamSuballocator.el* list = dqh((ek*)self);
            dpo(self);
            self->pData = list;
            int owns;
            if (list == null) owns = 0; else owns = 1;
            *((sbyte*)self + 12) = (sbyte)owns;
        }
        return self->pData;
    }
    internal static sbyte* dpr(MemoryStreamSuballocator.el* self, int i) { return dqu((ep*)&self->array, i); }
    internal static int dps(MemoryStreamSuballocator.el* self) { return self->size; }
    internal static void dpv(ey* self) { self->size = 0; }
    internal static int dpw(ey* self) { return self->size; }
    /// <summary>
    /// Out-of-range indices get the address of fallbackPage, the same way dow handles its own
    /// array.
    /// </summary>
    internal static sbyte*** dpx(ey* self, int i)
    {
        int inRange = (i >= 0 && i < self->size) ? 1 : 0;
        if ((byte)inRange != 0) return self->data + i;
        return (sbyte***)&self->fallbackPage;
    }
    internal static IAllocator* dpy(NumUtils.es* self, IAllocator* p)
    {
        self->pointer = p;
        return p;
    }
    internal static void dpz(NumUtils.es* self) { self->pointer = null; }
    internal static void dqa(eu* self)
    {
        self->byteCapacity = 0;
        self->pDataAlloc = null;
        self->ownsData = false;
    }
    /// <summary>
    /// Runs dtq before taking over pData, so anything held before is handed to dtq first.
    /// shouldDelete becomes the new ownership flag.
    /// </summary>
    internal static void dqb(eu* self, sbyte* pData, int aCount, bool shouldDelete)
    {
        dtq(self);
        self->pDataAlloc = pData;
        self->byteCapacity = aCount;
        self->ownsData = shouldDelete;
    }
    internal static void dqd(fb* self) { dom(&self->array); }
    /// <summary>
    /// The array grows only when its capacity is short of newSize.
    /// </summary>
    internal static void dqe(ey* self, int newSize) { if (!StringPtrArrayTryReserve((StringPtrArray*)self, newSize)) StringPtrArrayGrow((StringPtrArray*)self, newSize); }
    internal static bool dqg(ek* self)
    {
        int hasAllocator = (self->pAlloc == null) ? 0 : 1;
        return (byte)hasAllocator != 0;
    }
    internal static bool dqj(ey* self, int i)
    {
        int inRange = (i >= 0 && i < self->size) ? 1 : 0;
        return (byte)inRange != 0;
    }
    internal static sbyte* dql(fb* self, int iItem) { return dqu(&self->array, iItem); }
    internal static int dqm(fb* self) { return self->size; }
    /// <summary>
    /// Stores the item at index size through dqv, then grows size by one.
    /// </summary>
    internal static void dqn(fb* self, sbyte** t)
    {
        dqv(&self->array, *t, self->size);
        self->size = self->size + 1;
    }
    /// <summary>
    /// Clears the flag and pointer without running dpo.
    /// </summary>
    internal static void dqq(ez* self)
    {
        *((sbyte*)self + 12) = 0;
        self->pData = null;
    }
    internal static sbyte*** dra(ey* self, int aSize) { return (sbyte***)StringPtrAllocate((StringPtrAllocator*)&self->internalInfo, aSize); }
    /// <summary>
    /// Releases the old storage through StringPtrArrayRelease before adopting the new array. The
    /// byte at offset 17 records aShouldDelete.
    /// </summary>
    internal static void drb(ey* self, int aSize, sbyte*** tempNewArray, bool aShouldDelete)
    {
        StringPtrArrayRelease((StringPtrArray*)self);
        self->data = tempNewArray;
        self->allocatedSize = aSize;
        *(bool*)((sbyte*)self + 17) = aShouldDelete;
    }
    /// <summary>
    /// Splits an index into 256-entry pages: 600 gives page 2, and dre gives offset 88 within it.
    /// </summary>
    internal static int drd(int i) { return i / 256; }
    internal static int dre(int i) { return i % 256; }
    internal static sbyte*** drj(ey* self) { return self->data; }
    /// <summary>
    /// Stores *v in fallbackPage, sets the byte at offset 16 to 1, and empties the array.
    /// </summary>
    internal static void drk(ey* self, sbyte*** v)
    {
        self->fallbackPage = *v;
        *((sbyte*)self + 16) = 1;
        self->size = 0;
    }
    internal static int drl(ep* self) { return 1024; }
    /// <summary>
    /// Pages needed is the ceiling of aSize / 256, minus the pages already held. For example, aSize
    /// 600 needs 3 pages, so with pageCount 1 drc receives 2.
    /// </summary>
    internal static bool drn(ep* self, int aSize) { return drc(self, (long)((aSize + 255) / 256 - self->pageCount)); }
    /// <summary>
    /// With oldSize 0 or less, newSize is returned as it is. Otherwise the result is the larger of
    /// newSize and twice oldSize. Above 512 it is then raised to 1024, 2048 or 4096, and values of
    /// 4096 or more stay unchanged. For example, old 300 and new 310 give 600, which becomes 1024,
    /// while old 100 and new 50 give 200.
    /// </summary>
    internal static int g_CalcReallocSize(int oldSize, int newSize)
    {
        if (oldSize > 0) 
        {
            long doubled = oldSize * 2;
            int grown;
            if (newSize >= doubled) grown = newSize; else grown = (int)doubled;
            newSize = grown;
            if (grown > 512) 
            {
                if (grown < 1024) newSize = 1024;
                else if (grown < 2048) newSize = 2048;
                else 
                {
                    int rounded;
                    if (grown >= 4096) rounded = grown; else rounded = 4096;
                    newSize = rounded;
                }
            }
        }
        return newSize;
    }
    internal static ik* dro(ik* self, sbyte* s)
    {
        dtl(self, s);
        return self;
    }
    internal static NumImage* dru(NumImage* self, int v)
    {
        // Hands self to I32_to_A as the text buffer along with 64 and 10, and returns self for
        // chaining.
        I32_to_A(v, (sbyte*)self, 64, 10);
        return self;
    }
    internal static sbyte* drw(io* self) { return (sbyte*)self; }
    /// <summary>
    /// The text starts 12 bytes into the object.
    /// </summary>
    internal static sbyte* drz(RangeException* self) { return (sbyte*)self + 12; }
    internal static void dsc(sbyte** first, sbyte** second)
    {
        sbyte* saved = *first;
        *first = *second;
        *second = saved;
    }
    internal static void dsf(bool* first, bool* second)
    {
        // The first flag is read as a raw byte, then the bytes are swapped.
        bool saved = *(byte*)first != 0;
        *(byte*)first = *(byte*)second;
        *second = saved;
    }
    internal static sbyte* dsm(allocator_exception* self) { return self->what; }
    /// <summary>
    /// Clears the first byte and grow. dso does the same and returns self.
    /// </summary>
    internal static void dsn(io* self)
    {
        *(sbyte*)self = 0;
        self->grow = 0;
    }
    internal static io* dso(io* self)
    {
        *(sbyte*)self = 0;
        self->grow = 0;
        return self;
    }
}
