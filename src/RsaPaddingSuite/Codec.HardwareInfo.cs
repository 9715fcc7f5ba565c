using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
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

		/// <summary>
		/// Writes XML with one element a line, indented by tabs. Values are escaped, so text with
		/// &lt; &amp; " and | reads back unchanged; a "\n" is dropped (Sanitize).
		/// </summary>
		internal partial class IndentingWriter
		{
			internal enum WriterState
			{
				Start,
				Prolog,
				// A start tag is open and takes attributes.
				Element,
				// Child elements follow the start tag.
				Content,
				// The element holds text and ends on the same line.
				Text,
				Closed
			}

			// The text writer and the stream under it.
			private TextWriter et1KuB2Ug;

			private Stream enZrbNqtG;

			// Set once both are closed.
			private bool e8P4LG1sa;

			// Attribute values are written in quotes.
			private bool ebCNxneW8;

			private WriterState enxMWL4CH;

			// The prefix that FormatNamespace declares.
			private string ed08tsuMd;

			// The indentation of the current line and the line end.
			private StringBuilder eOjBWEon1;

			private string eSDvdAV6f;

			private Stack<string> openElements;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public IndentingWriter(Stream stream)
			{
				enZrbNqtG = stream;
				et1KuB2Ug = new StreamWriter(stream, new UTF8Encoding(false));
				e8P4LG1sa = false;
				ebCNxneW8 = true;
				enxMWL4CH = WriterState.Start;
				ed08tsuMd = "";
				eOjBWEon1 = new StringBuilder();
				eSDvdAV6f = "\r\n";
				openElements = new Stack<string>();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Dispose()
			{
				enxMWL4CH = WriterState.Closed;
				Dispose(true);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void WriteProlog()
			{
				EnsureNotClosed();
				if (enxMWL4CH != WriterState.Start)
				{
					throw new InvalidOperationException("WriteProlog");
				}
				WriteIndentedLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
				enxMWL4CH = WriterState.Prolog;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void WriteStartElement(string name)
			{
				EnsureNotClosed();
				if (enxMWL4CH == WriterState.Element)
				{
					et1KuB2Ug.Write(">" + eSDvdAV6f);
				}
				WriteIndented("<" + name);
				openElements.Push(name);
				eOjBWEon1.Append('\t');
				enxMWL4CH = WriterState.Element;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void WriteAttribute(string name, string value)
			{
				EnsureInElement();
				et1KuB2Ug.Write(" " + name + "=" + FormatValue(Escape(value)));
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void WriteValue(string text)
			{
				EnsureNotClosed();
				if (enxMWL4CH == WriterState.Element)
				{
					et1KuB2Ug.Write(">");
				}
				et1KuB2Ug.Write(Sanitize(Escape(text)));
				enxMWL4CH = WriterState.Text;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void WriteEndElement()
			{
				EnsureNotClosed();
				string name = openElements.Pop();
				eOjBWEon1.Length = eOjBWEon1.Length - 1;
				if (enxMWL4CH == WriterState.Element)
				{
					et1KuB2Ug.Write(" />" + eSDvdAV6f);
				}
				else if (enxMWL4CH == WriterState.Text)
				{
					et1KuB2Ug.Write("</" + name + ">" + eSDvdAV6f);
				}
				else
				{
					WriteIndentedLine("</" + name + ">");
				}
				enxMWL4CH = WriterState.Content;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private static string Escape(string text)
			{
				// "\r" and tabs are written as references, which XML keeps as they are.
				return text.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;").Replace("\r", "&#xD;").Replace("\t", "&#x9;");
			}
		}
	}
}
