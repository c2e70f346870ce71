namespace evveVan.Engine
{
  /// <summary>
  /// Copies native index job status into the managed IndexProgressInfo handed to the status
  /// handler.
  /// </summary>
  internal static class InternalIndexJobUtil
  {
    /// <summary>
    /// A merge status: name (+4) and the ten ints +8 to +44 that CopyFrom keeps.
    /// </summary>
    public static unsafe void CopyInfo(IndexProgressInfo info, dtsMergeStatusInfo* status)
    {
      InternalIndexJobUtil.CopyStatus(info, 2, (byte*) status, 10);
    }

    /// <summary>
    /// A verify status: name (+4) and the eight ints +8 to +36 that CopyFrom keeps.
    /// </summary>
    public static unsafe void CopyInfo(IndexProgressInfo info, dtsVerifyStatusInfo* status)
    {
      InternalIndexJobUtil.CopyStatus(info, 3, (byte*) status, 8);
    }

    /// <summary>
    /// Index progress (kind 1): the first text (+8) as the name (the record has no text at +4,
    /// where the other two keep theirs; inferred), and the 32-bit ints that CopyFrom keeps, in
    /// record order (+0, step +4, +20 to +52, +72, +76, +108 to +160, +176).
    /// </summary>
    public static unsafe void CopyInfo(IndexProgressInfo info, dtsIndexProgressInfo* progress)
    {
      byte* record = (byte*) progress;
      int[] offsets = { 0, 4, 20, 24, 28, 32, 36, 40, 44, 48, 52, 72, 76, 108, 112, 116, 120, 124, 128, 132, 136, 140, 144, 148, 152, 156, 160, 176 };
      int[] values = new int[offsets.Length];
      for (int i = 0; i < offsets.Length; i++)
        values[i] = *(int*) (record + offsets[i]);
      info.StatusKind = 1;
      info.Name = Module1.MakeManagedString(*(sbyte**) (record + 8));
      info.StatusValues = values;
    }

    private static unsafe void CopyStatus(IndexProgressInfo info, int kind, byte* status, int count)
    {
      int[] values = new int[count];
      for (int i = 0; i < count; i++)
        values[i] = *(int*) (status + 8 + i * 4);
      info.StatusKind = kind;
      info.Name = Module1.MakeManagedString(*(sbyte**) (status + 4));
      info.StatusValues = values;
    }
  }
}
