/*
 * Encrypts and decrypts byte buffers, memory streams, files and UTF-16 text with Rijndael in CBC
 * mode. The key and IV are either the primary or secondary pair that the constructor loads from
 * ResourceStrings, or a caller-supplied key with one of the stored IVs. The file and text helpers
 * read or build an in-memory copy and pass it to the stream or buffer methods, so every path ends
 * in the same CryptoStream pattern. Output that the primary pair produced is reversed only with
 * the primary pair, and the same holds for the secondary pair. The class also builds a serialized
 * hardware report from WMI queries, hashes UTF-16 text with SHA-256, and joins machine identifiers
 * into one string.
 */
using System;
using System.Data;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.IO;
using System.Management;
using System.Net.Sockets;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Text;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.AccessControl;
using System.Xml.Serialization;
namespace RsaPaddingSuite{
	internal sealed partial class Codec{
		#region Essentials
		private string primaryKey;
		private string secondaryKey;
		private string primaryIv;
		private string secondaryIv;
		#endregion
		
		#region properties
		private static string CachedValue1;
		private static bool CachedValid1;
		private static string CachedValue2;
		private static bool CachedValid2;
		private static string CachedValue3;
		private static bool CachedValid3;
		private static string CachedValue4;
		private static bool CachedValid4;
		private static string CachedValue5;
		private static bool CachedValid5;
		private static string CachedValue6;
		private static bool CachedValid6;
		private static string CachedValue7;
		private static bool CachedValid7;
		private static string CachedValue8;
		private static bool CachedValid8;
		private static string CachedValue9;
		private static bool CachedValid9;
		private static string MachineIdCache;
		private static bool MachineIdReady;
		private static string BoardSerialCache;
		private static bool BoardSerialReady;
		private static string ProcessorIdCache;
		private static bool ProcessorIdReady;
		private static string DiskSerialCache;
		private static bool DiskSerialReady;
		#endregion
		#region Constructor
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public Codec(){
			// Initialize runs before any ResourceStrings lookup in this constructor, so the four
			// key and IV strings are read only after it has completed.
			Bootstrap.Initializer.Initialize();
			primaryKey="";
			secondaryKey="";
			primaryIv="";
			secondaryIv="";
			// Each string is later turned into bytes one char per byte. Rijndael accepts only 16,
			// 24 or 32 byte keys and an IV of one block, which is 16 bytes by default. So these
			// strings must have exactly those lengths, and each char must be at most 255, or the
			// encrypt and decrypt methods throw.
			primaryKey=ResourceStrings.StringLookup.GetString(3078);
			primaryIv=ResourceStrings.StringLookup.GetString(3146);
			secondaryKey=ResourceStrings.StringLookup.GetString(3182);
			secondaryIv=ResourceStrings.StringLookup.GetString(3250);
		}
		#endregion
		#region Methods
		#region File helpers
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public byte[] ReadEncryptedFile(string path,bool useSecondary){
			System.IO.FileStream file=new System.IO.FileStream(path,System.IO.FileMode.Open,System.IO.FileAccess.Read,System.IO.FileShare.Read);
			byte[] data=new byte[file.Length];
			file.Read(data,0,data.Length);
			System.IO.MemoryStream buffer=new System.IO.MemoryStream();
			buffer.Write(data,0,data.Length);
			file.Close();
			return EncryptStream(buffer,useSecondary);
		}
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public void SaveEncryptedText(string text,string path){
			byte[] data=System.Text.Encoding.Unicode.GetBytes(text);
			System.IO.MemoryStream buffer=new System.IO.MemoryStream();
			buffer.Write(data,0,data.Length);
			byte[] encrypted=EncryptStream(buffer,true);
			System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(path)));
			System.IO.FileStream file=new System.IO.FileStream(path,System.IO.FileMode.Create,System.IO.FileAccess.ReadWrite);
			file.Write(encrypted,0,encrypted.Length);
			file.Close();
		}
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public string LoadDecryptedText(string path){
			System.IO.FileStream file=new System.IO.FileStream(path,System.IO.FileMode.Open,System.IO.FileAccess.Read);
			byte[] data=new byte[file.Length];
			file.Read(data,0,data.Length);
			file.Close();
			System.IO.MemoryStream buffer=new System.IO.MemoryStream();
			buffer.Write(data,0,data.Length);
			byte[] decrypted=DecryptStream(buffer,true);
			return System.Text.Encoding.Unicode.GetString(decrypted,0,decrypted.Length);
		}
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public byte[] EncryptFileWithKey(string path,byte[] key){
			System.IO.FileStream file=new System.IO.FileStream(path,System.IO.FileMode.Open,System.IO.FileAccess.Read,System.IO.FileShare.Read);
			byte []data=new byte[file.Length];
			file.Read(data,0,data.Length);
			file.Close();
			return EncryptBufferWithKey(data,key);
		}
		#endregion
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public byte[] EncryptStream(System.IO.MemoryStream input,bool useSecondary){
			int step=0;
			try{
				string key=primaryKey;
				string iv=primaryIv;
				if(useSecondary){
					key=secondaryKey;
					iv=secondaryIv;
				}
				byte[] keyBytes=new byte[key.Length];
				for(int i=0;i<key.Length;i++){
					// Convert.ToByte(char) throws OverflowException for any char above 255. The
					// whole key string must therefore hold single-byte values.
					keyBytes[i]=System.Convert.ToByte(key[i]);
				}
				byte []ivBytes=new byte[iv.Length];
				for(int j=0;j<iv.Length;j++){
					ivBytes[j]=System.Convert.ToByte(iv[j]);
				}
				System.Security.Cryptography.RijndaelManaged rijndael=new System.Security.Cryptography.RijndaelManaged();
				rijndael.Mode=System.Security.Cryptography.CipherMode.CBC;
				System.Security.Cryptography.ICryptoTransform transform=rijndael.CreateEncryptor(keyBytes,ivBytes);
				System.IO.MemoryStream output=new System.IO.MemoryStream();
				System.Security.Cryptography.CryptoStream crypto=new System.Security.Cryptography.CryptoStream(output,transform,System.Security.Cryptography.CryptoStreamMode.Write);
				// ToArray copies the whole buffer whatever the stream's Position is. Callers that
				// just wrote into the stream do not need to rewind it.
				byte[] plain=input.ToArray();
				crypto.Write(plain,0,plain.Length);
				// FlushFinalBlock writes the last padded block. Without it, output would lack the
				// final 16 bytes and could not be decrypted.
				crypto.FlushFinalBlock();
				byte[] result=output.ToArray();
				output.Close();
				crypto.Close();
				return result;
			}catch(Exception ex){try{System.Windows.Forms.MessageBox.Show(ResourceStrings.StringLookup.GetString(3286)+step.ToString()+ResourceStrings.StringLookup.GetString(3324)+ex.ToString());}catch{}throw;}
		}
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public byte[] EncryptBytes(byte[] data,byte[] iv,byte[] key){
			int step=0;
			try{
				byte[] ivBytes=iv;
				byte[] keyBytes=key;
				System.Security.Cryptography.RijndaelManaged rijndael=new System.Security.Cryptography.RijndaelManaged();
				rijndael.Mode=System.Security.Cryptography.CipherMode.CBC;
				System.Security.Cryptography.ICryptoTransform transform=rijndael.CreateEncryptor(keyBytes,ivBytes);
				System.IO.MemoryStream output=new System.IO.MemoryStream();
				System.Security.Cryptography.CryptoStream crypto=new System.Security.Cryptography.CryptoStream(output,transform,System.Security.Cryptography.CryptoStreamMode.Write);
				byte[] plain=data;
				crypto.Write(plain,0,plain.Length);
				crypto.FlushFinalBlock();
				byte[] result=output.ToArray();
				output.Close();
				crypto.Close();
				return result;
			}catch(Exception ex){try{System.Windows.Forms.MessageBox.Show(ResourceStrings.StringLookup.GetString(3330)+step.ToString()+ResourceStrings.StringLookup.GetString(3368)+ex.ToString());}catch{}throw;}
		}
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public byte[] EncryptBuffer(byte[] data,bool useSecondary){
			int step=0;
			try{
				string key=primaryKey;
				string iv=primaryIv;
				if(useSecondary){
					key=secondaryKey;
					iv=secondaryIv;
				}
				byte[] keyBytes=new byte[key.Length];
				for(int i=0;i<key.Length;i++){
					keyBytes[i]=System.Convert.ToByte(key[i]);
				}
				byte []ivBytes=new byte[iv.Length];
				for(int j=0;j<iv.Length;j++){
					ivBytes[j]=System.Convert.ToByte(iv[j]);
				}
				System.Security.Cryptography.RijndaelManaged rijndael=new System.Security.Cryptography.RijndaelManaged();
				rijndael.Mode=System.Security.Cryptography.CipherMode.CBC;
				System.Security.Cryptography.ICryptoTransform transform=rijndael.CreateEncryptor(keyBytes,ivBytes);
				System.IO.MemoryStream output=new System.IO.MemoryStream();
				System.Security.Cryptography.CryptoStream crypto=new System.Security.Cryptography.CryptoStream(output,transform,System.Security.Cryptography.CryptoStreamMode.Write);
				byte[] plain=data;
				crypto.Write(plain,0,plain.Length);
				crypto.FlushFinalBlock();
				byte[] result=output.ToArray();
				output.Close();
				crypto.Close();
				return result;
			}catch(Exception ex){try{System.Windows.Forms.MessageBox.Show(ResourceStrings.StringLookup.GetString(3374)+step.ToString()+ResourceStrings.StringLookup.GetString(3412)+ex.ToString());}catch{}throw;}
		}
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public byte[] EncryptStreamWithKey(System.IO.MemoryStream input,byte[] key,bool useSecondary){
			int step=0;
			try{
				string iv=primaryIv;
				if(useSecondary){
					iv=secondaryIv;
				}
				byte[] keyBytes=key;
				byte []ivBytes=new byte[iv.Length];
				for(int i=0;i<iv.Length;i++){
					ivBytes[i]=System.Convert.ToByte(iv[i]);
				}
				System.Security.Cryptography.RijndaelManaged rijndael=new System.Security.Cryptography.RijndaelManaged();
				rijndael.Mode=System.Security.Cryptography.CipherMode.CBC;
				System.Security.Cryptography.ICryptoTransform transform=rijndael.CreateEncryptor(keyBytes,ivBytes);
				System.IO.MemoryStream output=new System.IO.MemoryStream();
				System.Security.Cryptography.CryptoStream crypto=new System.Security.Cryptography.CryptoStream(output,transform,System.Security.Cryptography.CryptoStreamMode.Write);
				byte[] plain=input.ToArray();
				crypto.Write(plain,0,plain.Length);
				crypto.FlushFinalBlock();
				byte[] result=output.ToArray();
				output.Close();
				crypto.Close();
				return result;
			}catch(Exception ex){try{System.Windows.Forms.MessageBox.Show(ResourceStrings.StringLookup.GetString(3418)+step.ToString()+ResourceStrings.StringLookup.GetString(3456)+ex.ToString());}catch{}throw;}
		}
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public byte[] ReadDecryptedFile(string path,bool useSecondary){
			System.IO.FileStream file=new System.IO.FileStream(path,System.IO.FileMode.Open,System.IO.FileAccess.Read,System.IO.FileShare.Read);
			byte[] data=new byte[file.Length];
			file.Read(data,0,data.Length);
			System.IO.MemoryStream buffer=new System.IO.MemoryStream();
			buffer.Write(data,0,data.Length);
			file.Close();
			return DecryptStream(buffer,useSecondary);
		}
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public byte[] DecryptStream(System.IO.MemoryStream input,bool useSecondary){
			try{
				string key=primaryKey;
				string iv=primaryIv;
				if(useSecondary){
					key=secondaryKey;
					iv=secondaryIv;
				}
				byte[] keyBytes=new byte[key.Length];
				for(int i=0;i<key.Length;i++){
					keyBytes[i]=System.Convert.ToByte(key[i]);
				}
				byte []ivBytes=new byte[iv.Length];
				for(int j=0;j<iv.Length;j++){
					ivBytes[j]=System.Convert.ToByte(iv[j]);
				}
				System.Security.Cryptography.RijndaelManaged rijndael=new System.Security.Cryptography.RijndaelManaged();
				rijndael.Mode=System.Security.Cryptography.CipherMode.CBC;
				System.Security.Cryptography.ICryptoTransform transform=rijndael.CreateDecryptor(keyBytes,ivBytes);
				System.IO.MemoryStream output=new System.IO.MemoryStream();
				System.Security.Cryptography.CryptoStream crypto=new System.Security.Cryptography.CryptoStream(output,transform,System.Security.Cryptography.CryptoStreamMode.Write);
				byte[] cipher=input.ToArray();
				crypto.Write(cipher,0,cipher.Length);
				crypto.FlushFinalBlock();
				byte[] result=output.ToArray();
				output.Close();
				crypto.Close();
				return result;
			}catch{throw;}
		}
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public byte[] DecryptStreamWithKey(System.IO.MemoryStream input,byte[] key,bool useSecondary){
			try{
				string iv=primaryIv;
				if(useSecondary){
					iv=secondaryIv;
				}
				byte[] keyBytes=key;
				byte[] ivBytes=new byte[iv.Length];
				for(int i=0;i<iv.Length;i++){
					ivBytes[i]=System.Convert.ToByte(iv[i]);
				}
				System.Security.Cryptography.RijndaelManaged rijndael=new System.Security.Cryptography.RijndaelManaged();
				rijndael.Mode=System.Security.Cryptography.CipherMode.CBC;
				System.Security.Cryptography.ICryptoTransform transform=rijndael.CreateDecryptor(keyBytes,ivBytes);
				System.IO.MemoryStream output=new System.IO.MemoryStream();
				System.Security.Cryptography.CryptoStream crypto=new System.Security.Cryptography.CryptoStream(output,transform,System.Security.Cryptography.CryptoStreamMode.Write);
				byte[] cipher=input.ToArray();
				crypto.Write(cipher,0,cipher.Length);
				crypto.FlushFinalBlock();
				byte[] result=output.ToArray();
				output.Close();
				crypto.Close();
				return result;
			}catch{throw;}
		}
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public byte[] EncryptBufferWithKey(byte[] data,byte[] key){
			try{
				string iv=primaryIv;
				byte[] ivBytes=new byte[iv.Length];
				for(int i=0;i<iv.Length;i++){
					ivBytes[i]=System.Convert.ToByte(iv[i]);
				}
				System.Security.Cryptography.RijndaelManaged rijndael=new System.Security.Cryptography.RijndaelManaged();
				rijndael.Mode=System.Security.Cryptography.CipherMode.CBC;
				System.Security.Cryptography.ICryptoTransform transform=rijndael.CreateEncryptor(key,ivBytes);
				System.IO.MemoryStream output=new System.IO.MemoryStream();
				System.Security.Cryptography.CryptoStream crypto=new System.Security.Cryptography.CryptoStream(output,transform,System.Security.Cryptography.CryptoStreamMode.Write);
				byte []plain=data;
				crypto.Write(plain,0,plain.Length);
				crypto.FlushFinalBlock();
				byte[] result=output.ToArray();
				output.Close();
				crypto.Close();
				return result;
			}catch{throw;}
		}
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public byte[] DecryptStreamWithDefaults(System.IO.MemoryStream input,byte[] key){
			try{
				string iv=primaryIv;
				byte[] ivBytes=new byte[iv.Length];
				for(int i=0;i<iv.Length;i++){
					ivBytes[i]=System.Convert.ToByte(iv[i]);
				}
				System.Security.Cryptography.RijndaelManaged rijndael=new System.Security.Cryptography.RijndaelManaged();
				rijndael.Mode=System.Security.Cryptography.CipherMode.CBC;
				System.Security.Cryptography.ICryptoTransform transform=rijndael.CreateDecryptor(key,ivBytes);
				System.IO.MemoryStream output=new System.IO.MemoryStream();
				System.Security.Cryptography.CryptoStream crypto=new System.Security.Cryptography.CryptoStream(output,transform,System.Security.Cryptography.CryptoStreamMode.Write);
				byte[] cipher=input.ToArray();
				crypto.Write(cipher,0,cipher.Length);
				crypto.FlushFinalBlock();
				byte[] result=output.ToArray();
				output.Close();
				crypto.Close();
				return result;
			}catch{throw;}
		}
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public System.IO.MemoryStream DecryptToStream(System.IO.MemoryStream input,bool useSecondary){
			try{
				string key=primaryKey;
				string iv=primaryIv;
				if(useSecondary){
					key=secondaryKey;
					iv=secondaryIv;
				}
				byte[] keyBytes=new byte[key.Length];
				for(int i=0;i<key.Length;i++){
					keyBytes[i]=System.Convert.ToByte(key[i]);
				}
				byte []ivBytes=new byte[iv.Length];
				for(int j=0;j<iv.Length;j++){
					ivBytes[j]=System.Convert.ToByte(iv[j]);
				}
				System.Security.Cryptography.RijndaelManaged rijndael=new System.Security.Cryptography.RijndaelManaged();
				rijndael.Mode=System.Security.Cryptography.CipherMode.CBC;
				System.Security.Cryptography.ICryptoTransform transform=rijndael.CreateDecryptor(keyBytes,ivBytes);
				System.IO.MemoryStream output=new System.IO.MemoryStream();
				System.Security.Cryptography.CryptoStream crypto=new System.Security.Cryptography.CryptoStream(output,transform,System.Security.Cryptography.CryptoStreamMode.Write);
				byte[] cipher=input.ToArray();
				crypto.Write(cipher,0,cipher.Length);
				crypto.FlushFinalBlock();
				// MemoryStream.ToArray still returns the written bytes after Close, so closing
				// output before the copy below does not lose data. The result is a new, open
				// stream positioned at 0.
				output.Close();
				crypto.Close();
				return new System.IO.MemoryStream(output.ToArray());
			}catch{}
			return null;
		}
		#endregion
		
		
		
		#region Hardware report
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public byte[] BuildHardwareReport(){
			Codec.HardwareInfo view=new Codec.HardwareInfo();
			ManagementClass mc=new ManagementClass(ResourceStrings.StringLookup.GetString(3462));
			ManagementObjectCollection moc=mc.GetInstances();
			// The break keeps only the first instance returned, so each class adds at most one
			// row. A class with no instances adds none.
			foreach(ManagementObject mo in moc){
				Codec.HardwareEntry row=new Codec.HardwareEntry(ResourceStrings.StringLookup.GetString(3486));
				// A property with a null value still adds a value entry, with empty strings, so
				// the row keeps the same set of names whether or not the hardware reports them.
				if(mo.Properties[ResourceStrings.StringLookup.GetString(3498)].Value!=null){row.AddValue(ResourceStrings.StringLookup.GetString(3526),mo.Properties[ResourceStrings.StringLookup.GetString(3554)].Value.ToString(),"");}else{row.AddValue(ResourceStrings.StringLookup.GetString(3582),"","");}
				if(mo.Properties[ResourceStrings.StringLookup.GetString(3610)].Value!=null){row.AddValue(ResourceStrings.StringLookup.GetString(3628),mo.Properties[ResourceStrings.StringLookup.GetString(3646)].Value.ToString(),"");}else{row.AddValue(ResourceStrings.StringLookup.GetString(3664),"","");}
				if(mo.Properties[ResourceStrings.StringLookup.GetString(3682)].Value!=null){row.AddValue(ResourceStrings.StringLookup.GetString(3720),mo.Properties[ResourceStrings.StringLookup.GetString(3758)].Value.ToString(),"");}else{row.AddValue(ResourceStrings.StringLookup.GetString(3796),"","");}
				view.GetEntries().Add(row);
				break;
			}
			mc=new ManagementClass(ResourceStrings.StringLookup.GetString(3834));
			moc=mc.GetInstances();
			foreach(ManagementObject mo in moc){
				Codec.HardwareEntry row=new Codec.HardwareEntry(ResourceStrings.StringLookup.GetString(3868));
				if(mo.Properties[ResourceStrings.StringLookup.GetString(3882)].Value!=null){row.AddValue(ResourceStrings.StringLookup.GetString(3910),mo.Properties[ResourceStrings.StringLookup.GetString(3938)].Value.ToString(),"");}else{row.AddValue(ResourceStrings.StringLookup.GetString(3966),"","");}
				view.GetEntries().Add(row);
				break;
			}
			mc=new ManagementClass(ResourceStrings.StringLookup.GetString(3994));
			moc=mc.GetInstances();
			foreach(ManagementObject mo in moc){
				Codec.HardwareEntry row=new Codec.HardwareEntry(ResourceStrings.StringLookup.GetString(4028));
				if(mo.Properties[ResourceStrings.StringLookup.GetString(4050)].Value!=null){row.AddValue(ResourceStrings.StringLookup.GetString(4078),mo.Properties[ResourceStrings.StringLookup.GetString(4106)].Value.ToString(),"");}else{row.AddValue(ResourceStrings.StringLookup.GetString(4134),"","");}
				if(mo.Properties[ResourceStrings.StringLookup.GetString(4162)].Value!=null){row.AddValue(ResourceStrings.StringLookup.GetString(4174),mo.Properties[ResourceStrings.StringLookup.GetString(4186)].Value.ToString(),"");}else{row.AddValue(ResourceStrings.StringLookup.GetString(4198),"","");}
				if(mo.Properties[ResourceStrings.StringLookup.GetString(4210)].Value!=null){row.AddValue(ResourceStrings.StringLookup.GetString(4236),mo.Properties[ResourceStrings.StringLookup.GetString(4262)].Value.ToString(),"");}else{row.AddValue(ResourceStrings.StringLookup.GetString(4288),"","");}
				view.GetEntries().Add(row);
				break;
			}
			// The bytes are taken while the StreamWriter is still open. The array therefore holds
			// only what Save has pushed through to the MemoryStream by then.
			using(MemoryStream ms=new System.IO.MemoryStream()){
				using(StreamWriter sw=new StreamWriter(ms)){
					view.Save(sw);
					return ms.ToArray();
				}
			}
		}
		#endregion
		#region Hash Functions
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public static string ComputeSha256Hex(string text){
			byte[] b=System.Text.Encoding.Unicode.GetBytes(text);
			System.Security.Cryptography.HashAlgorithm ha=System.Security.Cryptography.SHA256.Create();
			byte[] hash=ha.ComputeHash(b);
			return EncodeBytes(hash);
		}
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public static byte[] ComputeSha256Bytes(string text){
			byte[] b=System.Text.Encoding.Unicode.GetBytes(text);
			System.Security.Cryptography.HashAlgorithm ha=System.Security.Cryptography.SHA256.Create();
			return ha.ComputeHash(b);
		}
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public static byte[] ComputeReversedSha256(string text){
			byte[] b=System.Text.Encoding.Unicode.GetBytes(text);
			// Reversing the entire byte array also swaps the two bytes of each char. For example,
			// "ab" becomes 61 00 62 00, which is reversed to 00 62 00 61 before hashing.
			System.Array.Reverse(b);
			System.Security.Cryptography.HashAlgorithm ha=System.Security.Cryptography.SHA256.Create();
			return ha.ComputeHash(b);
		}
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public static string ComputeSha256Base64(string text){
			byte[] b=System.Text.Encoding.Unicode.GetBytes(text);
			System.Security.Cryptography.HashAlgorithm ha=System.Security.Cryptography.SHA256.Create();
			byte[] hash=ha.ComputeHash(b);
			return System.Convert.ToBase64String(hash);
		}
		#endregion
		#region Save hardware report
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public static void SaveHardwareReport(string path){
			Codec.HardwareInfo serial=CollectHardwareInfo();
			byte[] serialb=Codec.LicenseInfo.SerializeNode(serial);
			System.IO.FileStream fs=new FileStream(path,System.IO.FileMode.Create,System.IO.FileAccess.ReadWrite);
			fs.Write(serialb,0,serialb.Length);
			fs.Close();
		}
		#endregion
		#region System info text
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		internal static string BuildSystemInfoText(bool includeProcessor,bool includeDrive,bool includeCombined,bool includeBoard){
			string sout="";
			if(includeProcessor){
				sout=GetProcessorId2();
			}
			if(includeDrive){
				if(sout.Length>0){sout=sout+ResourceStrings.StringLookup.GetString(4314);}
				sout=sout+GetDriveSerial();
			}
			if(includeCombined){
				if(sout.Length>0){sout=sout+ResourceStrings.StringLookup.GetString(4320);}
				sout=sout+GetCombinedId();
			}
			if(includeBoard){
				if(sout.Length>0){sout=sout+ResourceStrings.StringLookup.GetString(4326);}
				sout=sout+GetBaseBoardSerial();
			}
			return sout;
		}
		#endregion
	}
}
