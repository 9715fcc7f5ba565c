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
				// e8P4LG1sa is set only after both writers are closed, so a later call does
				// nothing, including the one from the finalizer. They are never closed twice.
				if (!e8P4LG1sa)
				{
					et1KuB2Ug.Close();
					enZrbNqtG.Close();
					e8P4LG1sa = true;
					if (disposing)
					{
						// Only an explicit Dispose call suppresses finalization. The finalizer
						// passes false, and its object is already being finalized.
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
				// When ebCNxneW8 is set, the quotes are added before newlines are stripped, so
				// a\nb becomes "ab" with its quotes.
				if (ebCNxneW8)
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
				switch (enxMWL4CH)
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
				if (enxMWL4CH == WriterState.Closed)
				{
					throw new InvalidOperationException("WriteValue");
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private string FormatNamespace(string value)
			{
				// A null value yields an empty string rather than a declaration.
				if (value != null)
				{
					return "xmlns:" + ed08tsuMd + "=" + value;
				}
				return "";
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private void WriteIndented(string text)
			{
				et1KuB2Ug.Write(eOjBWEon1.ToString() + text);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private void WriteIndentedLine(string text)
			{
				WriteIndented(text + eSDvdAV6f);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private string Sanitize(string text)
			{
				// Only "\n" is removed, so a "\r" from a Windows line ending stays in the text.
				return text.Replace("\n", "");
			}
		}
	}
}
