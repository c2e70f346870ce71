using System;
using System.Collections.Generic;
using evveVan.Engine;

internal partial class Module1
{
	/// <summary>Native copies of the type names GetFileTypeName handed out, by type id.</summary>
	private static readonly Dictionary<int, IntPtr> typeNames = new Dictionary<int, IntPtr>();

	/// <summary>
	/// The name of a file type id: the code's only names for type ids are the members of TypeId,
	/// so a native copy of that member's name, made once per id and kept for the process; null
	/// for an id TypeId does not name.
	/// </summary>
	internal static unsafe sbyte* GetFileTypeName(int typeId)
	{
		string name = Enum.GetName(typeof(TypeId), typeId);
		if (name == null)
		{
			return null;
		}
		lock (typeNames)
		{
			IntPtr copy;
			if (!typeNames.TryGetValue(typeId, out copy))
			{
				sbyte* text = (sbyte*)@new((uint)name.Length + 1);
				for (int i = 0; i < name.Length; i++)
				{
					text[i] = (sbyte)name[i];
				}
				text[name.Length] = 0;
				copy = (IntPtr)text;
				typeNames.Add(typeId, copy);
			}
			return (sbyte*)copy;
		}
	}

	/// <summary>The dtsDataSource records ExportDataSourceRecord exported, by data source address.</summary>
	private static readonly Dictionary<int, IntPtr> exportedDataSources = new Dictionary<int, IntPtr>();

	/// <summary>
	/// The address of a dtsDataSource (52 bytes, size at +0) exported from source, for the data
	/// source pointer of the dtsIndexJob (DIndexJob +568 to +3336, whose holder follows at +3336).
	/// An extended source exports its extended callbacks too. One record per source address,
	/// made on first use and reused (exported afresh) for that address afterwards; inferred from
	/// ExportDataSource/ExportExtendedDataSource, which fill a record the caller provides, and
	/// the source layouts, which have no confirmed room for one.
	/// </summary>
	internal static unsafe int ExportDataSourceRecord(DDataSourceBase* source)
	{
		lock (exportedDataSources)
		{
			IntPtr record;
			if (!exportedDataSources.TryGetValue((int)source, out record))
			{
				record = (IntPtr)@new((uint)sizeof(dtsDataSource));
				exportedDataSources.Add((int)source, record);
			}
			dtsDataSource* dest = (dtsDataSource*)record;
			byte* p = (byte*)dest;
			for (int i = 0; i < sizeof(dtsDataSource); i++)
			{
				p[i] = 0;
			}
			*(int*)dest = sizeof(dtsDataSource);
			DDataSourceBase2* extended = AsExtendedDataSource(source);
			if (extended != null)
			{
				ExportExtendedDataSource(extended, dest);
			}
			else
			{
				ExportDataSource(source, dest);
			}
			return (int)dest;
		}
	}

	/// <summary>
	/// The dtsInputStream whose address CInputStreamMaker keeps at +1780 (pointers are kept in
	/// 4-byte ints, as the stream maker pointer beside it at +1776); null for 0.
	/// </summary>
	internal static unsafe dtsInputStream* ResolveInputStream(int stream)
	{
		return (dtsInputStream*)stream;
	}

	/// <summary>
	/// Copies index progress into the job's IndexProgressInfo (+4832), as NotifyMergeStatus and
	/// NotifyVerifyStatus copy theirs.
	/// </summary>
	internal static unsafe void CopyIndexProgressToNet(CApiIndexJobForNet* a, dtsIndexProgressInfo* info)
	{
		InternalIndexJobUtil.CopyInfo(GetProgressInfoChecked((ProgressInfoHandle*)((byte*)a + 4832)), info);
	}
}
