using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

namespace RsaPaddingSuite
{
	internal sealed partial class Codec
	{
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
