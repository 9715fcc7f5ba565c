/*
 * Holds the cleanup and formatting helpers of IndentingWriter. Dispose closes the text writer and
 * then the stream under it, and the finalizer reaches the same path through Dispose(false). The
 * state checks run before each write, and the string helpers build attribute values, namespace
 * declarations and indented lines from the writer's indent buffer and line ending.
 */
using System;
using System.Data.SqlClient;
using System.Management;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace RsaPaddingSuite
{
	internal sealed partial class Codec
	{
		internal partial class IndentingWriter : IDisposable
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			protected virtual void Dispose(bool disposing)
			{
				// disposed is set only after both writers are closed, so a later call does
				// nothing, including the one from the finalizer. They are never closed twice.
				if (!disposed)
				{
					// The text writer is closed first so that anything it still buffers is flushed
					// into the stream before the stream itself closes.
					writer.Close();
					stream.Close();
					disposed = true;
					if (disposing)
					{
						// Only an explicit Dispose passes true here, so the finalizer never
						// suppresses itself.
						GC.SuppressFinalize(this);
					}
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			~IndentingWriter()
			{
				Dispose(false);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private string FormatValue(string value)
			{
				string result;
				// When quoteValues is set, the quotes are added before newlines are stripped, so
				// a\nb becomes "ab" with its quotes.
				if (quoteValues)
				{
					result = Sanitize('"' + value + '"');
				}
				else
				{
					result = Sanitize(value);
				}
				return result;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private void EnsureInElement()
			{
				EnsureNotClosed();
				switch (state)
				{
				default:
					return;
				case WriterState.Start:
				case WriterState.Prolog:
					throw new InvalidOperationException("WriteAttribute");
				case WriterState.Closed:
					throw new InvalidOperationException("WriteStartElement");
				case WriterState.Element:
					return;
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private void EnsureNotClosed()
			{
				if (state == WriterState.Closed)
				{
					throw new InvalidOperationException("WriteValue");
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private string FormatNamespace(string value)
			{
				if (value != null)
				{
					// With namespacePrefix p and value urn:x this yields xmlns:p=urn:x, with no
					// quotes around the value; a null value gives an empty string.
					return "xmlns:" + namespacePrefix + "=" + value;
				}
				return "";
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private void WriteIndented(string text)
			{
				writer.Write(indent.ToString() + text);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private void WriteIndentedLine(string text)
			{
				WriteIndented(text + newLine);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private string Sanitize(string text)
			{
				return text.Replace("\n", "");
			}
		}
	}
}
