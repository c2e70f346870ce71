// Stand-in for the search engine's result lists (dtsSR_*) and for the string and int-array
// handles the engine hands out (dtssString*, dtssIntArray*). The engine itself is not rebuilt: a
// result list is a managed list of items kept behind an int handle. The stand-in has no index,
// so an item names a file through its index path: the path itself, when it is a file. Document
// details (name, size, dates, type, word count) come from that file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;

internal unsafe partial class Module1
{
	/// <summary>
	/// Objects behind the handles the stand-in hands out: result lists, strings, int arrays,
	/// filters, word lists, job options and index caches. Handle 0 is never used.
	/// </summary>
	private static readonly Dictionary<int, object> engineHandles = new Dictionary<int, object>();

	private static int engineLastHandle;

	private static int EngineAddHandle(object value)
	{
		lock (engineHandles)
		{
			do
			{
				engineLastHandle++;
			}
			while (engineLastHandle == 0 || engineHandles.ContainsKey(engineLastHandle));
			engineHandles[engineLastHandle] = value;
			return engineLastHandle;
		}
	}

	/// <summary>
	/// The object behind the handle when it is a T, else null.
	/// </summary>
	private static T EngineGetHandle<T>(int handle) where T : class
	{
		lock (engineHandles)
		{
			object value;
			return engineHandles.TryGetValue(handle, out value) ? value as T : null;
		}
	}

	private static T EngineRemoveHandle<T>(int handle) where T : class
	{
		lock (engineHandles)
		{
			object value;
			if (engineHandles.TryGetValue(handle, out value) && value is T)
			{
				engineHandles.Remove(handle);
				return (T)value;
			}
			return null;
		}
	}

	/// <summary>
	/// Native strings are UTF-8. Null gives null.
	/// </summary>
	private static string EngineString(sbyte* s)
	{
		if (s == null)
		{
			return null;
		}
		int len = 0;
		while (s[len] != 0)
		{
			len++;
		}
		return new string(s, 0, len, Encoding.UTF8);
	}

	/// <summary>
	/// A zero-terminated UTF-8 copy from Marshal.AllocHGlobal; the caller frees it.
	/// </summary>
	private static IntPtr EngineAllocString(string s)
	{
		byte[] bytes = Encoding.UTF8.GetBytes(s ?? "");
		IntPtr p = Marshal.AllocHGlobal(bytes.Length + 1);
		Marshal.Copy(bytes, 0, p, bytes.Length);
		((byte*)p)[bytes.Length] = 0;
		return p;
	}

	/// <summary>
	/// Copies text as UTF-8 into a buffer of bufSize bytes, cut to fit and always terminated.
	/// Returns the number of bytes copied.
	/// </summary>
	private static int EngineCopyString(string s, sbyte* buf, int bufSize)
	{
		if (buf == null || bufSize <= 0)
		{
			return 0;
		}
		byte[] bytes = Encoding.UTF8.GetBytes(s ?? "");
		int n = Math.Min(bytes.Length, bufSize - 1);
		if (n > 0)
		{
			Marshal.Copy(bytes, 0, (IntPtr)buf, n);
		}
		buf[n] = 0;
		return n;
	}

	/// <summary>
	/// One item of a stand-in result list.
	/// </summary>
	private sealed class EngineResultItem
	{
		internal string IndexRetrievedFrom;
		internal int DocId;
		internal int[] Hits;
		internal string SortKey;
		/// <summary>
		/// Native strings and hit array last handed out by dtsSR_GetDocInfo for this item; they
		/// live as long as the item.
		/// </summary>
		internal List<IntPtr> NativeBlocks;

		internal EngineResultItem Clone()
		{
			EngineResultItem copy = new EngineResultItem();
			copy.IndexRetrievedFrom = IndexRetrievedFrom;
			copy.DocId = DocId;
			copy.Hits = (int[])Hits.Clone();
			copy.SortKey = SortKey;
			return copy;
		}

		internal bool SameDocument(EngineResultItem other)
		{
			return DocId == other.DocId && string.Equals(IndexRetrievedFrom, other.IndexRetrievedFrom, StringComparison.Ordinal);
		}

		internal void FreeNative()
		{
			if (NativeBlocks != null)
			{
				foreach (IntPtr p in NativeBlocks)
				{
					Marshal.FreeHGlobal(p);
				}
				NativeBlocks = null;
			}
		}
	}

	private sealed class EngineResults
	{
		internal List<EngineResultItem> Items;
		internal int SearchFlags;
		internal int SearchFlags2;
		internal string Request = "";

		internal EngineResultItem ItemAt(int i)
		{
			return i >= 0 && i < Items.Count ? Items[i] : null;
		}

		internal void Replace(List<EngineResultItem> items)
		{
			foreach (EngineResultItem item in Items)
			{
				if (!items.Contains(item))
				{
					item.FreeNative();
				}
			}
			Items = items;
		}
	}

	/// <summary>
	/// Text the stand-in hands out behind a string handle, as UTF-8 bytes.
	/// </summary>
	private sealed class EngineStringHandle
	{
		internal byte[] Bytes;
	}

	private sealed class EngineIntArrayHandle
	{
		internal int[] Items;
	}

	private static int EngineNewString(string s)
	{
		EngineStringHandle h = new EngineStringHandle();
		h.Bytes = Encoding.UTF8.GetBytes(s ?? "");
		return EngineAddHandle(h);
	}

	private static int EngineNewIntArray(int[] items)
	{
		EngineIntArrayHandle h = new EngineIntArrayHandle();
		h.Items = items;
		return EngineAddHandle(h);
	}

	/// <summary>
	/// A new empty result list. p0 is the expected item count; p1 is not used by the stand-in.
	/// </summary>
	internal static void* dtsSR_Alloc(int p0, int p1)
	{
		EngineResults results = new EngineResults();
		results.Items = new List<EngineResultItem>(p0 > 0 ? p0 : 0);
		return (void*)EngineAddHandle(results);
	}

	internal static void dtsSR_Free(void* p0)
	{
		EngineResults results = EngineRemoveHandle<EngineResults>((int)p0);
		if (results != null)
		{
			results.Replace(new List<EngineResultItem>());
		}
	}

	/// <summary>
	/// A new list with copies of the items, flags and request; null for an unknown handle.
	/// </summary>
	internal static void* dtsSR_Copy(void* p0)
	{
		EngineResults source = EngineGetHandle<EngineResults>((int)p0);
		if (source == null)
		{
			return null;
		}
		EngineResults copy = new EngineResults();
		copy.Items = new List<EngineResultItem>(source.Items.Count);
		foreach (EngineResultItem item in source.Items)
		{
			copy.Items.Add(item.Clone());
		}
		copy.SearchFlags = source.SearchFlags;
		copy.SearchFlags2 = source.SearchFlags2;
		copy.Request = source.Request;
		return (void*)EngineAddHandle(copy);
	}

	/// <summary>
	/// Appends one item with its hits. Returns the number of items added, or -1 for an unknown
	/// handle.
	/// </summary>
	internal static int dtsSR_AddItem(void* p0, sbyte* p1, int p2, int p3, int* p4)
	{
		EngineResults results = EngineGetHandle<EngineResults>((int)p0);
		if (results == null)
		{
			return -1;
		}
		EngineResultItem item = new EngineResultItem();
		item.IndexRetrievedFrom = EngineString(p1) ?? "";
		item.DocId = p2;
		item.Hits = new int[p4 != null && p3 > 0 ? p3 : 0];
		for (int i = 0; i < item.Hits.Length; i++)
		{
			item.Hits[i] = p4[i];
		}
		results.Items.Add(item);
		return 1;
	}

	/// <summary>
	/// Appends p2 items without hits, one per doc id. Returns the number added, or -1 for an
	/// unknown handle.
	/// </summary>
	internal static int dtsSR_AddItems(void* p0, sbyte* p1, int p2, int* p3)
	{
		EngineResults results = EngineGetHandle<EngineResults>((int)p0);
		if (results == null)
		{
			return -1;
		}
		string index = EngineString(p1) ?? "";
		int added = 0;
		for (int i = 0; p3 != null && i < p2; i++)
		{
			EngineResultItem item = new EngineResultItem();
			item.IndexRetrievedFrom = index;
			item.DocId = p3[i];
			item.Hits = new int[0];
			results.Items.Add(item);
			added++;
		}
		return added;
	}

	/// <summary>
	/// Fills p1 with the item count, p2 with the items found (the stand-in keeps every item, so
	/// the same count) and p3 with the hits of all items.
	/// </summary>
	internal static void dtsSR_GetCounts(void* p0, int* p1, int* p2, int* p3)
	{
		EngineResults results = EngineGetHandle<EngineResults>((int)p0);
		int count = 0;
		int hits = 0;
		if (results != null)
		{
			count = results.Items.Count;
			foreach (EngineResultItem item in results.Items)
			{
				hits += item.Hits.Length;
			}
		}
		*p1 = count;
		*p2 = count;
		*p3 = hits;
	}

	/// <summary>
	/// The flags of the search that made the list; a list the stand-in made holds none (0).
	/// </summary>
	internal static int dtsSR_GetSearchFlags(void* p0, int* p1, int* p2)
	{
		EngineResults results = EngineGetHandle<EngineResults>((int)p0);
		*p1 = results != null ? results.SearchFlags : 0;
		*p2 = results != null ? results.SearchFlags2 : 0;
		return *p1;
	}

	internal static void dtsSR_GetSearchRequest(void* p0, sbyte* p1, int p2)
	{
		EngineResults results = EngineGetHandle<EngineResults>((int)p0);
		EngineCopyString(results != null ? results.Request : "", p1, p2);
	}

	internal static void dtsSR_SetSortKey(void* p0, int p1, sbyte* p2)
	{
		EngineResults results = EngineGetHandle<EngineResults>((int)p0);
		EngineResultItem item = results != null ? results.ItemAt(p1) : null;
		if (item != null)
		{
			item.SortKey = EngineString(p2);
		}
	}

	/// <summary>
	/// Orders the items by the keys set with dtsSR_SetSortKey (ordinal, items without a key
	/// first); items with equal keys keep their order. The stand-in's items carry no user fields,
	/// so p2 finds no value to sort by; the meaning of the flag bits in p1 is not known here.
	/// </summary>
	internal static void dtsSR_Sort(void* p0, int p1, sbyte* p2)
	{
		EngineResults results = EngineGetHandle<EngineResults>((int)p0);
		if (results == null)
		{
			return;
		}
		List<KeyValuePair<int, EngineResultItem>> keyed = new List<KeyValuePair<int, EngineResultItem>>();
		for (int i = 0; i < results.Items.Count; i++)
		{
			keyed.Add(new KeyValuePair<int, EngineResultItem>(i, results.Items[i]));
		}
		keyed.Sort(delegate(KeyValuePair<int, EngineResultItem> x, KeyValuePair<int, EngineResultItem> y)
		{
			int c = string.CompareOrdinal(x.Value.SortKey, y.Value.SortKey);
			return c != 0 ? c : x.Key.CompareTo(y.Key);
		});
		for (int i = 0; i < keyed.Count; i++)
		{
			results.Items[i] = keyed[i].Value;
		}
	}

	/// <summary>
	/// Adds the items of p1 that p0 does not hold yet (same index path and doc id).
	/// </summary>
	internal static void dtsSR_UnionWith(void* p0, void* p1)
	{
		EngineResults results = EngineGetHandle<EngineResults>((int)p0);
		EngineResults other = EngineGetHandle<EngineResults>((int)p1);
		if (results == null || other == null)
		{
			return;
		}
		foreach (EngineResultItem item in other.Items.ToArray())
		{
			if (!results.Items.Exists(x => x.SameDocument(item)))
			{
				results.Items.Add(item.Clone());
			}
		}
	}

	/// <summary>
	/// Makes p0 hold copies of the items of p1 that p2 also holds.
	/// </summary>
	internal static void dtsSR_IntersectionOf(void* p0, void* p1, void* p2)
	{
		EngineResults results = EngineGetHandle<EngineResults>((int)p0);
		EngineResults a = EngineGetHandle<EngineResults>((int)p1);
		EngineResults b = EngineGetHandle<EngineResults>((int)p2);
		if (results == null || a == null || b == null)
		{
			return;
		}
		List<EngineResultItem> items = new List<EngineResultItem>();
		foreach (EngineResultItem item in a.Items)
		{
			if (b.Items.Exists(x => x.SameDocument(item)))
			{
				items.Add(item.Clone());
			}
		}
		results.Replace(items);
	}

	/// <summary>
	/// A list the stand-in holds has no selected items: an empty int array.
	/// </summary>
	internal static void* dtsSR_GetSelections(void* p0)
	{
		return EngineGetHandle<EngineResults>((int)p0) != null ? (void*)EngineNewIntArray(new int[0]) : null;
	}

	/// <summary>
	/// The document an item names (its index path, taken as a file) read as text, with the
	/// file in info (null when the item names none; info.Exists false when the file is not
	/// there). The result is null when the file is not there, cannot be read or is not text.
	/// </summary>
	private static EngineDocument EngineReadItemFile(EngineResultItem item, out FileInfo info)
	{
		info = null;
		try
		{
			if (item.IndexRetrievedFrom.Length == 0)
			{
				return null;
			}
			info = new FileInfo(item.IndexRetrievedFrom);
			return info.Exists ? EngineReadDocument(File.ReadAllBytes(info.FullName)) : null;
		}
		catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException)
		{
			return null;
		}
	}

	/// <summary>
	/// Fills p2 with item p1: index path, doc id, hits, file name and folder from the item; title,
	/// size, dates, type and word count from the file it names. Returns 0, or -1 for an unknown
	/// handle or item. The strings stay valid as long as the item.
	/// </summary>
	internal static int dtsSR_GetDocInfo(void* p0, int p1, dtsSearchResultsItem* p2)
	{
		EngineResults results = EngineGetHandle<EngineResults>((int)p0);
		EngineResultItem item = results != null ? results.ItemAt(p1) : null;
		if (item == null)
		{
			return -1;
		}
		for (int i = 4; i < sizeof(dtsSearchResultsItem); i++)
		{
			((byte*)p2)[i] = 0;
		}
		item.FreeNative();
		item.NativeBlocks = new List<IntPtr>();
		p2->docId = item.DocId;
		p2->hitCount = item.Hits.Length;
		IntPtr hits = Marshal.AllocHGlobal(Math.Max(1, item.Hits.Length) * 4);
		Marshal.Copy(item.Hits, 0, hits, item.Hits.Length);
		item.NativeBlocks.Add(hits);
		p2->hitList = (int*)hits;
		p2->indexRetrievedFrom = EngineItemString(item, item.IndexRetrievedFrom);
		FileInfo info;
		EngineDocument doc = EngineReadItemFile(item, out info);
		if (info != null)
		{
			p2->filename = EngineItemString(item, info.FullName);
			p2->shortName = EngineItemString(item, info.Name);
			p2->location = EngineItemString(item, info.DirectoryName + Path.DirectorySeparatorChar);
		}
		if (info != null && info.Exists)
		{
			p2->title = EngineItemString(item, doc != null && doc.Title.Length != 0 ? doc.Title : info.Name);
			p2->fileSize = (int)Math.Min(info.Length, int.MaxValue);
			SetFileDate(&p2->modifiedDate, info.LastWriteTime);
			SetFileDate(&p2->createdDate, info.CreationTime);
		}
		if (doc != null)
		{
			p2->wordCount = doc.Words.Count;
			p2->typeId = doc.TypeId;
		}
		return 0;
	}

	private static sbyte* EngineItemString(EngineResultItem item, string s)
	{
		IntPtr p = EngineAllocString(s);
		item.NativeBlocks.Add(p);
		return (sbyte*)p;
	}

	/// <summary>
	/// The details of item p1 as "_name", value, ... each zero-terminated with an empty name
	/// last, written to p2 as far as whole pairs fit in p3 bytes. Returns the bytes the whole
	/// block needs, or -1 for an unknown handle or item.
	/// </summary>
	internal static int dtsSR_GetDocInfoStrings(void* p0, int p1, sbyte* p2, int p3)
	{
		EngineResults results = EngineGetHandle<EngineResults>((int)p0);
		EngineResultItem item = results != null ? results.ItemAt(p1) : null;
		if (item == null)
		{
			return -1;
		}
		List<string> pairs = new List<string>();
		pairs.Add("_indexRetrievedFrom");
		pairs.Add(item.IndexRetrievedFrom);
		pairs.Add("_docId");
		pairs.Add(item.DocId.ToString());
		pairs.Add("_hitCount");
		pairs.Add(item.Hits.Length.ToString());
		FileInfo info;
		EngineDocument doc = EngineReadItemFile(item, out info);
		if (info != null)
		{
			pairs.Add("_filename");
			pairs.Add(info.FullName);
		}
		if (info != null && info.Exists)
		{
			pairs.Add("_title");
			pairs.Add(doc != null && doc.Title.Length != 0 ? doc.Title : info.Name);
			pairs.Add("_size");
			pairs.Add(info.Length.ToString());
			pairs.Add("_wordCount");
			pairs.Add(doc != null ? doc.Words.Count.ToString() : "0");
			pairs.Add("_modified");
			pairs.Add(info.LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss"));
			pairs.Add("_created");
			pairs.Add(info.CreationTime.ToString("yyyy-MM-dd HH:mm:ss"));
		}
		int needed = 1;
		int written = 0;
		for (int i = 0; i < pairs.Count; i += 2)
		{
			byte[] name = Encoding.UTF8.GetBytes(pairs[i]);
			byte[] value = Encoding.UTF8.GetBytes(pairs[i + 1]);
			int pairLength = name.Length + value.Length + 2;
			if (p2 != null && written == needed - 1 && written + pairLength + 1 <= p3)
			{
				Marshal.Copy(name, 0, (IntPtr)(p2 + written), name.Length);
				p2[written + name.Length] = 0;
				Marshal.Copy(value, 0, (IntPtr)(p2 + written + name.Length + 1), value.Length);
				p2[written + pairLength - 1] = 0;
				written += pairLength;
			}
			needed += pairLength;
		}
		if (p2 != null && p3 > written)
		{
			p2[written] = 0;
		}
		return needed;
	}

	/// <summary>
	/// The item in the stand-in's URL form: index, docId and hits as query parameters.
	/// </summary>
	private static string EngineItemUrl(EngineResultItem item)
	{
		return "index=" + Uri.EscapeDataString(item.IndexRetrievedFrom) + "&docId=" + item.DocId + "&hits=" + string.Join(",", Array.ConvertAll(item.Hits, h => h.ToString()));
	}

	/// <summary>
	/// Writes item p1 in URL form to p2 (p3 bytes, cut to fit). Returns the bytes written, or -1
	/// for an unknown handle or item.
	/// </summary>
	internal static int dtsSR_UrlEncodeItem(void* p0, int p1, sbyte* p2, int p3)
	{
		EngineResults results = EngineGetHandle<EngineResults>((int)p0);
		EngineResultItem item = results != null ? results.ItemAt(p1) : null;
		if (item == null)
		{
			return -1;
		}
		return EngineCopyString(EngineItemUrl(item), p2, p3);
	}

	/// <summary>
	/// Item p1 in URL form as a string handle, cut to p2 bytes when p2 is positive; p3 is not used
	/// by the stand-in. Null for an unknown handle or item.
	/// </summary>
	internal static void* dtsSR_UrlEncodeItem2(void* p0, int p1, int p2, int p3)
	{
		EngineResults results = EngineGetHandle<EngineResults>((int)p0);
		EngineResultItem item = results != null ? results.ItemAt(p1) : null;
		if (item == null)
		{
			return null;
		}
		string url = EngineItemUrl(item);
		if (p2 > 0 && url.Length > p2)
		{
			url = url.Substring(0, p2);
		}
		return (void*)EngineNewString(url);
	}

	/// <summary>
	/// Adds the item written in URL form by dtsSR_UrlEncodeItem. Returns the new item's number, or
	/// -1 when the handle is unknown or the text is not in that form.
	/// </summary>
	internal static int dtsSR_UrlDecodeItem(void* p0, sbyte* p1)
	{
		EngineResults results = EngineGetHandle<EngineResults>((int)p0);
		string url = EngineString(p1);
		if (results == null || url == null)
		{
			return -1;
		}
		EngineResultItem item = new EngineResultItem();
		item.Hits = new int[0];
		bool hasIndex = false;
		bool hasDocId = false;
		foreach (string part in url.Split('&'))
		{
			int eq = part.IndexOf('=');
			string name = eq < 0 ? part : part.Substring(0, eq);
			string value = eq < 0 ? "" : Uri.UnescapeDataString(part.Substring(eq + 1));
			if (name == "index")
			{
				item.IndexRetrievedFrom = value;
				hasIndex = true;
			}
			else if (name == "docId")
			{
				hasDocId = int.TryParse(value, out item.DocId);
			}
			else if (name == "hits" && value.Length != 0)
			{
				item.Hits = EngineParseInts(value);
				if (item.Hits == null)
				{
					return -1;
				}
			}
		}
		if (!hasIndex || !hasDocId)
		{
			return -1;
		}
		results.Items.Add(item);
		return results.Items.Count - 1;
	}

	private static int[] EngineParseInts(string list)
	{
		string[] parts = list.Split(',');
		int[] values = new int[parts.Length];
		for (int i = 0; i < parts.Length; i++)
		{
			if (!int.TryParse(parts[i], out values[i]))
			{
				return null;
			}
		}
		return values;
	}

	/// <summary>
	/// The list (p1 below 0) or item p1 in the stand-in's XML form, as a string handle; null for an
	/// unknown handle or item.
	/// </summary>
	internal static void* dtsSR_SerializeAsXml(void* p0, int p1)
	{
		EngineResults results = EngineGetHandle<EngineResults>((int)p0);
		if (results == null || (p1 >= 0 && results.ItemAt(p1) == null))
		{
			return null;
		}
		StringBuilder xml = new StringBuilder();
		xml.Append("<results request=\"").Append(EngineHtmlEncode(results.Request)).Append("\" searchFlags=\"").Append(results.SearchFlags).Append("\">");
		for (int i = p1 >= 0 ? p1 : 0; i < (p1 >= 0 ? p1 + 1 : results.Items.Count); i++)
		{
			EngineResultItem item = results.Items[i];
			xml.Append("<item index=\"").Append(EngineHtmlEncode(item.IndexRetrievedFrom)).Append("\" docId=\"").Append(item.DocId).Append("\" hits=\"").Append(string.Join(",", Array.ConvertAll(item.Hits, h => h.ToString()))).Append("\"/>");
		}
		xml.Append("</results>");
		return (void*)EngineNewString(xml.ToString());
	}

	/// <summary>
	/// Adds the items of text in the form dtsSR_SerializeAsXml writes and takes its request and
	/// flags. Text in any other form leaves the list as it was.
	/// </summary>
	internal static void dtsSR_SerializeFromXml(void* p0, sbyte* p1)
	{
		EngineResults results = EngineGetHandle<EngineResults>((int)p0);
		string text = EngineString(p1);
		if (results == null || text == null)
		{
			return;
		}
		XmlDocument doc = new XmlDocument();
		try
		{
			doc.LoadXml(text);
		}
		catch (XmlException)
		{
			return;
		}
		XmlElement root = doc.DocumentElement;
		if (root.Name != "results")
		{
			return;
		}
		List<EngineResultItem> items = new List<EngineResultItem>();
		foreach (XmlNode node in root.ChildNodes)
		{
			XmlElement e = node as XmlElement;
			if (e == null || e.Name != "item")
			{
				continue;
			}
			EngineResultItem item = new EngineResultItem();
			item.IndexRetrievedFrom = e.GetAttribute("index");
			string hits = e.GetAttribute("hits");
			item.Hits = hits.Length != 0 ? EngineParseInts(hits) : new int[0];
			if (!int.TryParse(e.GetAttribute("docId"), out item.DocId) || item.Hits == null)
			{
				return;
			}
			items.Add(item);
		}
		int flags;
		int.TryParse(root.GetAttribute("searchFlags"), out flags);
		results.Items.AddRange(items);
		results.Request = root.GetAttribute("request");
		results.SearchFlags = flags;
	}

	/// <summary>
	/// The stand-in cannot mark hits inside a PDF: no file is made, and the engine log (if one is
	/// set) says so.
	/// </summary>
	internal static void dtsSR_MakePdfHighlightFile(void* p0, int p1, sbyte* p2, sbyte* p3)
	{
		EngineResults results = EngineGetHandle<EngineResults>((int)p0);
		EngineResultItem item = results != null ? results.ItemAt(p1) : null;
		EngineLog("PDF highlighting is not available: no highlight file for item " + p1 + (item != null ? " (" + item.IndexRetrievedFrom + ")" : ""));
	}

	/// <summary>
	/// As dtsSR_MakePdfHighlightFile: no file is made, so no file name is handed back (null).
	/// </summary>
	internal static void* dtsSR_MakePdfWebHighlightFile(void* p0, int p1, sbyte* p2)
	{
		dtsSR_MakePdfHighlightFile(p0, p1, null, p2);
		return null;
	}

	internal static int dtssStringGetLength(void* p0)
	{
		EngineStringHandle h = EngineGetHandle<EngineStringHandle>((int)p0);
		return h != null ? h.Bytes.Length : 0;
	}

	/// <summary>
	/// Copies the text into p1 (p2 bytes, cut to fit, always terminated); returns the bytes copied.
	/// </summary>
	internal static int dtssStringGetText(void* p0, sbyte* p1, int p2)
	{
		EngineStringHandle h = EngineGetHandle<EngineStringHandle>((int)p0);
		if (h == null || p1 == null || p2 <= 0)
		{
			return 0;
		}
		int n = Math.Min(h.Bytes.Length, p2 - 1);
		Marshal.Copy(h.Bytes, 0, (IntPtr)p1, n);
		p1[n] = 0;
		return n;
	}

	internal static void dtssStringDelete(void* p0)
	{
		EngineRemoveHandle<EngineStringHandle>((int)p0);
	}

	internal static int dtssIntArrayGetLength(void* p0)
	{
		EngineIntArrayHandle h = EngineGetHandle<EngineIntArrayHandle>((int)p0);
		return h != null ? h.Items.Length : 0;
	}

	/// <summary>
	/// Copies up to p2 items into p1; returns the number copied.
	/// </summary>
	internal static int dtssIntArrayGetItems(void* p0, int* p1, int p2)
	{
		return dtssIntArrayGetItemRange(p0, 0, p2, p1);
	}

	/// <summary>
	/// Copies up to p2 items starting at item p1 into p3; returns the number copied.
	/// </summary>
	internal static int dtssIntArrayGetItemRange(void* p0, int p1, int p2, int* p3)
	{
		EngineIntArrayHandle h = EngineGetHandle<EngineIntArrayHandle>((int)p0);
		if (h == null || p3 == null || p1 < 0 || p1 >= h.Items.Length || p2 <= 0)
		{
			return 0;
		}
		int n = Math.Min(p2, h.Items.Length - p1);
		Marshal.Copy(h.Items, p1, (IntPtr)p3, n);
		return n;
	}

	internal static void dtssIntArrayDelete(void* p0)
	{
		EngineRemoveHandle<EngineIntArrayHandle>((int)p0);
	}
}
