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
			private TextWriter writer;

			private Stream stream;

			// Set once both are closed.
			private bool disposed;

			// Attribute values are written in quotes.
			private bool quoteValues;

			private WriterState state;

			// The prefix that FormatNamespace declares.
			private string namespacePrefix;

			// The indentation of the current line and the line end.
			private StringBuilder indent;

			private string newLine;

			private Stack<string> openElements;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public IndentingWriter(Stream stream)
			{
				this.stream = stream;
				writer = new StreamWriter(stream, new UTF8Encoding(false));
				disposed = false;
				quoteValues = true;
				state = WriterState.Start;
				namespacePrefix = "";
				indent = new StringBuilder();
				newLine = "\r\n";
				openElements = new Stack<string>();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Dispose()
			{
				state = WriterState.Closed;
				Dispose(true);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void WriteProlog()
			{
				EnsureNotClosed();
				if (state != WriterState.Start)
				{
					throw new InvalidOperationException("WriteProlog");
				}
				WriteIndentedLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
				state = WriterState.Prolog;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void WriteStartElement(string name)
			{
				EnsureNotClosed();
				if (state == WriterState.Element)
				{
					writer.Write(">" + newLine);
				}
				WriteIndented("<" + name);
				openElements.Push(name);
				indent.Append('\t');
				state = WriterState.Element;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void WriteAttribute(string name, string value)
			{
				EnsureInElement();
				writer.Write(" " + name + "=" + FormatValue(Escape(value)));
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void WriteValue(string text)
			{
				EnsureNotClosed();
				if (state == WriterState.Element)
				{
					writer.Write(">");
				}
				writer.Write(Sanitize(Escape(text)));
				state = WriterState.Text;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void WriteEndElement()
			{
				EnsureNotClosed();
				string name = openElements.Pop();
				indent.Length = indent.Length - 1;
				if (state == WriterState.Element)
				{
					writer.Write(" />" + newLine);
				}
				else if (state == WriterState.Text)
				{
					writer.Write("</" + name + ">" + newLine);
				}
				else
				{
					WriteIndentedLine("</" + name + ">");
				}
				state = WriterState.Content;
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
