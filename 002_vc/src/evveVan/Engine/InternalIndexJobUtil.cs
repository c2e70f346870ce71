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
