using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Xml;

namespace RsaPaddingSuite
{
	internal sealed partial class Codec
	{
		/// <summary>
		/// A document of named entries. Save writes it through IndentingWriter as XML, and the
		/// Stream and path constructors read that back, entries and values in their order.
		/// </summary>
		internal sealed class HardwareInfo
		{
			private HardwareEntry root;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public HardwareInfo()
			{
				root = new HardwareEntry("Document");
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public HardwareInfo(Stream stream)
			{
				XmlReaderSettings settings = new XmlReaderSettings();
				settings.DtdProcessing = DtdProcessing.Prohibit;
				settings.XmlResolver = null;
				XmlDocument document = new XmlDocument();
				// Whitespace is kept so that a value made only of spaces reads back as it was.
				document.PreserveWhitespace = true;
				using (XmlReader reader = XmlReader.Create(stream, settings))
				{
					document.Load(reader);
				}
				root = HardwareEntry.Read(document.DocumentElement);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public HardwareInfo(string path) : this(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public HardwareEntry GetRoot()
			{
				return root;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public List<HardwareEntry> GetEntries()
			{
				return root.Children;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Save(StreamWriter writer)
			{
				// The document is written to a buffer of its own, so the caller's writer and its
				// stream stay open, with the bytes in the stream.
				MemoryStream buffer = new MemoryStream();
				WriteTo(buffer);
				writer.Flush();
				byte[] bytes = buffer.ToArray();
				writer.BaseStream.Write(bytes, 0, bytes.Length);
				writer.BaseStream.Flush();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void SaveToFile(string path)
			{
				WriteTo(new FileStream(path, FileMode.Create, FileAccess.Write));
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private void WriteTo(Stream stream)
			{
				// Disposing the writer closes the stream.
				using (IndentingWriter output = new IndentingWriter(stream))
				{
					output.WriteProlog();
					root.Write(output);
				}
			}
		}

		/// <summary>
		/// A named element of a HardwareInfo: named values in the order they were added, and child
		/// entries.
		/// </summary>
		internal sealed class HardwareEntry
		{
			private string name;

			// Each value is kept as { value, note } under its name.
			private OrderedTable values;

			internal List<HardwareEntry> Children;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public HardwareEntry(string name)
			{
				this.name = name;
				values = new OrderedTable();
				Children = new List<HardwareEntry>();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void AddValue(string name, string value, string note)
			{
				// A name that is already present keeps its place and takes the new value.
				values[name] = new string[] { value, note };
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public string GetValue(string name)
			{
				string[] value = (string[])values[name];
				if (value == null)
				{
					return null;
				}
				return value[0];
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void AddChild(HardwareEntry entry)
			{
				Children.Add(entry);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public HardwareEntry SelectEntry(string name)
			{
				// The first child with the name, or null.
				foreach (HardwareEntry child in Children)
				{
					if (child.name == name)
					{
						return child;
					}
				}
				return null;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void Write(IndentingWriter output)
			{
				output.WriteStartElement("Entry");
				output.WriteAttribute("Name", name);
				IDictionaryEnumerator enumerator = (IDictionaryEnumerator)values.GetEnumerator();
				while (enumerator.MoveNext())
				{
					string[] value = (string[])enumerator.Value;
					output.WriteStartElement("Value");
					output.WriteAttribute("Name", (string)enumerator.Key);
					if (value[1].Length > 0)
					{
						output.WriteAttribute("Note", value[1]);
					}
					output.WriteValue(value[0]);
					output.WriteEndElement();
				}
				foreach (HardwareEntry child in Children)
				{
					child.Write(output);
				}
				output.WriteEndElement();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static HardwareEntry Read(XmlElement element)
			{
				HardwareEntry entry = new HardwareEntry(element.GetAttribute("Name"));
				foreach (XmlNode node in element.ChildNodes)
				{
					XmlElement child = node as XmlElement;
					if (child == null)
					{
						continue;
					}
					if (child.Name == "Value")
					{
						entry.AddValue(child.GetAttribute("Name"), child.InnerText, child.GetAttribute("Note"));
					}
					else
					{
						entry.AddChild(Read(child));
					}
				}
				return entry;
			}
		}
	}
}
