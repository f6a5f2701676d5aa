/*
 * Adds a custom TimeSpan formatter and a broad set of conversion, parsing, validation and string
 * helpers, most as extension methods. Byte conversion goes two ways: GetBytes marshals a struct
 * into raw memory bytes and GetObject reads them back. XML conversion also goes two ways: ToXML
 * serializes with XmlSerializer and ToObject deserializes. Nearly every helper is self-contained,
 * keeps no shared state and can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

namespace SharedExtensions
{
  #region TimeSpanFormatter
  /// <summary>
  /// Handles format strings that start with "c" for TimeSpan arguments, where an optional number
  /// after the "c" is a day limit. For example, "c3" turns 1.5 days into "1.12:00:00" and 4 days
  /// into "-". Plain "c" has no effective limit.
  /// </summary>
  public class TimeSpanFormatter : IFormatProvider, ICustomFormatter
  {
    public object GetFormat(Type service)
    {
      return service == typeof(ICustomFormatter) ? this : null;
    }

    public string Format(string format, object arg, IFormatProvider provider)
    {
      // A null format falls back to default formatting; any other format for a non-TimeSpan
      // argument needs that argument to be IFormattable, otherwise the cast throws.
      if (format == null) return string.Format("{0}", arg);

      if (!format.StartsWith("c") || !(arg is TimeSpan)) return ((IFormattable)arg).ToString(format, provider);

      // TrimStart removes every leading 'c', and int.Parse throws on any other text after it, such
      // as "cx".
      int Value = (format.Length == 1) ? int.MaxValue // Default
                                       : int.Parse(format.TrimStart('c'));

      // The day limit uses the absolute value, so negative spans are judged by their size.
      if (Math.Abs(((TimeSpan)arg).TotalDays) >= Value)
        return "-";

      if (Math.Abs(((TimeSpan)arg).TotalDays) >= 1)
        return string.Format("{0:d\\.hh\\:mm\\:ss}", arg);

      return string.Format("{0:hh\\:mm\\:ss}", arg);
    }
  }
  #endregion

  #region ExtensionMethods
  public static class ExtensionMethods
  {
    public static byte[] GetBytes(this object Object)
    {
      if (Object == null) return null;

      // Images keep their stored format through RawFormat, so a PNG bitmap produces PNG bytes.
      if (Object is Bitmap)
      {
        Bitmap Bitmap = (Bitmap)Object;

        using (MemoryStream MemoryStream = new MemoryStream())
        {
          Bitmap.Save(MemoryStream, Bitmap.RawFormat);
          return MemoryStream.ToArray();
        }
      }

      if (Object is Icon)
      {
        Icon Icon = (Icon)Object;

        using (MemoryStream MemoryStream = new MemoryStream())
        {
          Icon.Save(MemoryStream);
          return MemoryStream.ToArray();
        }
      }

      if (Object is ZipArchiveEntry)
      {
        ZipArchiveEntry ZipArchiveEntry = (ZipArchiveEntry)Object;

        using (MemoryStream MemoryStream = new MemoryStream())
        {
          ZipArchiveEntry.Open().CopyTo(MemoryStream);
          return MemoryStream.ToArray();
        }
      }

      if (Object is byte[]) return (byte[])Object;

      // A string becomes its raw UTF-16 code units in machine byte order, two bytes per char, so
      // "ab" gives 4 bytes; no encoding or byte-order mark is applied.
      if (Object is string)
      {
        string String = Object.ToString() + "";

        byte[] Result = new byte[String.Length * sizeof(char)];
        Buffer.BlockCopy(String.ToCharArray(), 0, Result, 0, Result.Length);

        return Result;
      }

      // Any other object is marshaled as an unmanaged struct; Marshal.SizeOf throws for types
      // without a marshalable layout. GetObject is the inverse.
      int Size = Marshal.SizeOf(Object);
      IntPtr Pointer = Marshal.AllocHGlobal(Size);

      Marshal.StructureToPtr(Object, Pointer, false);
      byte[] byteArray = new byte[Size];
      Marshal.Copy(Pointer, byteArray, 0, Size);
      Marshal.FreeHGlobal(Pointer);

      return byteArray;
    }

    public static string GetString(this object Object)
    {
      if (Object == null) return string.Empty;

      // Passing true detects a byte-order mark and otherwise reads UTF-8; types other than Stream
      // and byte[] give an empty string.
      if (Object is Stream) return new StreamReader((Stream)Object, true).ReadToEnd();
      if (Object is byte[]) return new StreamReader(new MemoryStream((byte[])Object), true).ReadToEnd();

      return string.Empty;
    }

    public static string ToXML(this object Object)
    {
      XmlSerializer XmlSerializer = new XmlSerializer(Object.GetType());

      using (MemoryStream MemoryStream = new MemoryStream())
      {
        XmlSerializer.Serialize(MemoryStream, Object);

        return new UTF8Encoding().GetString(MemoryStream.ToArray());
      }
    }

    /// <summary>
    /// Returns the serializer's output bytes as written, without decoding them into a string.
    /// </summary>
    public static byte[] ToXML(this object Object, bool ReturnBytes)
    {
      XmlSerializer XmlSerializer = new XmlSerializer(Object.GetType());

      using (MemoryStream MemoryStream = new MemoryStream())
      {
        XmlSerializer.Serialize(MemoryStream, Object);

        return MemoryStream.ToArray();
      }
    }

    public static string ToXML(this DataTable Object)
    {
      using (StringWriter StringWriter = new StringWriter())
      {
        // WriteSchema embeds the table schema, so ReadXml can later rebuild the columns and types.
        Object.WriteXml(StringWriter, XmlWriteMode.WriteSchema);

        return StringWriter.ToString();
      }
    }

    public static object GetObject(this byte[] Bytes, Type Type)
    {
      int Size = Marshal.SizeOf(Type);
      // Returns null when the buffer is shorter than the marshaled size; extra trailing bytes are
      // ignored.
      if (Size > Bytes.Length) return null;

      IntPtr Pointer = Marshal.AllocHGlobal(Size);
      Marshal.Copy(Bytes, 0, Pointer, Size);

      object Object = Marshal.PtrToStructure(Pointer, Type);
      Marshal.FreeHGlobal(Pointer);

      return Object;
    }

    public static object ToObject(this Stream Stream, Type Type)
    {
      XmlSerializer XmlSerializer = new XmlSerializer(Type);

      return XmlSerializer.Deserialize(Stream);
    }

    public static object ToObject(this byte[] Bytes, Type Type)
    {
      XmlSerializer XmlSerializer = new XmlSerializer(Type);

      using (MemoryStream MemoryStream = new MemoryStream(Bytes))
      {
        return XmlSerializer.Deserialize(MemoryStream);
      }
    }

    public static int ToInt32(this string value)
    {
      // Parsing uses the current culture; any failure, including null, yields 0.
      return int.TryParse(value, out int result) ? result : default;
    }

    public static double ToDouble(this string value)
    {
      // Culture-dependent: "1.5" and "1,5" parse differently depending on the thread's culture;
      // failure yields 0.
      return double.TryParse(value, out double result) ? result : default;
    }

    public static bool ToBoolean(this string value)
    {
      // bool.TryParse accepts "true"/"false" in any case; otherwise only the exact string "1"
      // counts as true.
      if (bool.TryParse(value, out bool result)) return result;

      return value == "1";
    }

    public static DateTime ToDateTime(this string value)
    {
      // Dotted dates are read day-first and slashed or dashed dates month-first, so "03/04/2021"
      // is 4 March while "3.4.2021" is 3 April.
      string[] DateFormats = { "dd.MM.yyyy", "d.M.yyyy",
                               "dd.MM.yy", "d.M.yy",
                               "MM/dd/yyyy", "M/d/yyyy",
                               "MM/dd/yy", "M/d/yy",
                               "MM-dd-yyyy", "M-d-yyyy",
                               "MM-dd-yy", "M-d-yy"
      };

      if (DateTime.TryParseExact(value, DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out DateTime Result)) return Result;

      // Unparseable input yields DateTime.MinValue rather than throwing.
      return DateTime.MinValue;
    }

    public static string ToHtmlTable(DataTable Table)
    {
      StringBuilder Builder = new StringBuilder(@"<table class=""List"">");

      Builder.Append(@"<tr class=""List"">");
      for (int Column = 0; Column < Table.Columns.Count; Column++)
      {
        // Column names are written as they are, while cell values below are HTML-encoded; a DBNull
        // cell becomes an empty string through Convert.ToString.
        Builder.Append(@"<td>" + Table.Columns[Column].ColumnName + @"</td>");
      }
      Builder.Append(@"</tr>");

      for (int Row = 0; Row < Table.Rows.Count; Row++)
      {
        Builder.Append(@"<tr class=""List"">");

        for (int Column = 0; Column < Table.Columns.Count; Column++)
        {
          Builder.Append(@"<td>" + WebUtility.HtmlEncode(Convert.ToString(Table.Rows[Row][Column])) + @"</td>");
        }

        Builder.Append(@"</tr>");
      }

      Builder.Append("</table>");

      return Builder.ToString();
    }

    public static string ToClassName(this string value)
    {
      // Whitespace and colons become dashes, then brackets and parentheses are dropped. For
      // example, "Foo Bar (x):" becomes "Foo-Bar-(x)-", then "Foo-Bar-x-", and after lower-casing
      // and trimming, "foo-bar-x".
      string Trimmed = Regex.Replace(value, @"[\s]|:", "-", RegexOptions.IgnoreCase);
      Trimmed = Regex.Replace(Trimmed, @"\[|\]|\(|\)", string.Empty, RegexOptions.IgnoreCase);

      return Trimmed.ToLower().Trim('-');
    }

    public static CultureInfo ToTopCulture(this CultureInfo CultureInfo)
    {
      CultureInfo Result = CultureInfo;

      // Climbs parents until the next one is the invariant culture, so de-CH gives de; the
      // invariant culture itself is returned unchanged because it is its own parent.
      while (!Equals(Result.Parent, CultureInfo.InvariantCulture))
      {
        Result = Result.Parent;
      }

      return Result;
    }

    public static bool Contains(this string value, string arg, StringComparison comparisonType)
    {
      // Unlike string.Contains, an empty or null search value gives false.
      if (string.IsNullOrEmpty(value)) return false;
      if (string.IsNullOrEmpty(arg)) return false;

      return value.IndexOf(arg, comparisonType) != -1;
    }

    public static long ToPositive(this long value)
    {
      return value < 0 ? 0 : value;
    }

    public static bool IsZeroOrEmpty(this string value)
    {
      // Treats "0", the literal marker "*empty*", null and "" as empty.
      return (value == "0" || value == "*empty*") || string.IsNullOrEmpty(value);
    }

    public static bool IsOneOf(this string value, params string[] args)
    {
      // Matching ignores case with ordinal rules by default.
      return args.Contains(value, StringComparer.OrdinalIgnoreCase);
    }

    public static bool IsOneOf(this string value, StringComparer StringComparer, params string[] args)
    {
      return args.Contains(value, StringComparer);
    }

    public static bool StartsWithOneOf(this string value, StringComparison StringComparison, params string[] args)
    {
      return args.Any(entry => value.StartsWith(entry, StringComparison));
    }

    public static bool IsOneOf(this object value, params object[] args)
    {
      // Uses each element's Equals, so a boxed int 1 does not match a boxed long 1.
      return args.Contains(value);
    }

    public static bool IsBetween<T>(this T value, T lower, T upper, bool include) where T : IComparable
    {
      return include
             ? value.CompareTo(lower) >= 0 &&
               value.CompareTo(upper) <= 0
             : value.CompareTo(lower) > 0 &&
               value.CompareTo(upper) < 0;
    }

    public static bool ContainsOneOf(this string value, params string[] args)
    {
      // An empty string in args matches at index 0, so it always makes the result true.
      return args.Any(arg => value.IndexOf(arg, 0, StringComparison.OrdinalIgnoreCase) != -1);
    }
    public static bool ContainsOneOf<T>(this List<T> value, params object[] args)
    {
      // Each argument is cast to T, and an argument of another type throws InvalidCastException.
      return args.Cast<T>().Any(value.Contains);
    }

    public static bool ContainsOneOf(this List<string> value, params string[] args)
    {
      return args.Any(value.Contains);
    }

    public static bool ContainsOneOf(this List<int> value, params int[] args)
    {
      return args.Any(value.Contains);
    }

    public static string Ellipsis(this string value, int length, bool fix = false)
    {
      if (string.IsNullOrEmpty(value)) return string.Empty;

      if (value.Length <= length) return value;

      // Without fix, the cut moves forward to the first space at or after length, so "Hello big
      // world" with length 7 becomes "Hello big...". If no space follows, the whole string is
      // returned, and the result can be longer than length.
      int Position = fix ? length : value.IndexOf(" ", length, StringComparison.Ordinal);
      if (Position >= 0)
        return value.Substring(0, Position) + "...";

      return value;
    }

    public static string EncryptDES(this string value, byte[] publicKey)
    {
      if (string.IsNullOrEmpty(value)) return string.Empty;

      if (publicKey.Length < 8) throw new ArgumentException("Public key is too short");

      // The first 8 bytes of publicKey serve as both DES key and IV; DecryptDES must get a key
      // with the same first 8 bytes.
      byte[] IV = new byte[8];
      Array.Copy(publicKey, IV, 8);

      DESCryptoServiceProvider DESCryptoServiceProvider = new DESCryptoServiceProvider();

      ICryptoTransform ICryptoTransform = DESCryptoServiceProvider.CreateEncryptor(IV, IV);
      // Encrypts the UTF-8 bytes with the provider's default mode and padding and returns Base64
      // text.
      return Convert.ToBase64String(ICryptoTransform.TransformFinalBlock(Encoding.UTF8.GetBytes(value), 0, Encoding.UTF8.GetBytes(value).Length));
    }

    public static string DecryptDES(this string value, byte[] publicKey)
    {
      if (string.IsNullOrEmpty(value)) return string.Empty;

      if (publicKey.Length < 8) throw new ArgumentException("Public key is too short");

      byte[] IV = new byte[8];
      Array.Copy(publicKey, IV, 8);

      DESCryptoServiceProvider DESCryptoServiceProvider = new DESCryptoServiceProvider();

      ICryptoTransform ICryptoTransform = DESCryptoServiceProvider.CreateDecryptor(IV, IV);
      // Reverses EncryptDES: Base64 decode, decrypt, then UTF-8 decode; wrong key or padding
      // throws CryptographicException.
      return Encoding.UTF8.GetString(ICryptoTransform.TransformFinalBlock(Convert.FromBase64String(value), 0, Convert.FromBase64String(value).Length));
    }

    public static bool IsMailAddress(this string value)
    {
      return Regex.IsMatch(value, @"[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?", RegexOptions.IgnoreCase);
    }

    public static bool IsURL(this string value)
    {
      // Anchored to the whole string; the scheme is optional but at least one dot is required, so
      // "example.com:8080/x" matches and "localhost" does not.
      return Regex.IsMatch(value, @"\A(?:https?://)?(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?(?::\d+)?(?:[/?#]\S*)?\z", RegexOptions.IgnoreCase);
    }

    public static bool IsTrigger(this string value)
    {
      return value.StartsWith("trigger:", StringComparison.OrdinalIgnoreCase);
    }

    public static bool IsPhoneNumber(this string PhoneNumber)
    {
      // Strips spaces, parentheses, slashes, dots and dashes before checking.
      PhoneNumber = Regex.Replace(PhoneNumber, @"[\s()/.-]", string.Empty);

      // With "+" the plus and the first digit are skipped before parsing, for example "+49 (30)
      // 123" becomes "+4930123" and then "930123". With "0" the whole digit string is parsed, and
      // it must be at least 3 characters.
      if (PhoneNumber.StartsWith("+") && PhoneNumber.Length > 2 && long.TryParse(PhoneNumber.Substring(2), out long Number)) return true;
      if (PhoneNumber.StartsWith("0") && PhoneNumber.Length > 2 && long.TryParse(PhoneNumber, out long Number2)) return true;

      return false;
    }

    public static bool IsNumeric(this string value)
    {
      // Accepts only whole numbers in the long range, so "1.5" and values with more than 19 digits
      // are false.
      return long.TryParse(value, out long Number) ? true : false;
    }

    public static bool IsGUID(this string value)
    {
      return Guid.TryParse(value, out Guid Result) ? true : false;
    }

    public static bool IsBase64(this string value)
    {
      try
      {
        // Any exception, including the one for null input, yields false; an empty string decodes
        // to an empty array and counts as valid.
        Convert.FromBase64String(value);
      }
      catch (Exception)
      {
        return false;
      }

      return true;
    }

    public static string RemoveIllegalCharacters(this string value)
    {
      // Combines the platform's invalid file-name and path characters into one regex character
      // class, so the removed set varies by operating system.
      string InvalidCharacters = new string(Path.GetInvalidFileNameChars()) + new string(Path.GetInvalidPathChars());

      var Control = new Regex("[" + Regex.Escape(InvalidCharacters) + "]");

      return Control.Replace(value, "");
    }

    public static string RemoveExceptionPath(this Exception value)
    {
      string ExceptionString = value.ToString();
      var Control = new Regex(@"\b[a-z]:\\(?:[^\\/:*?""<>|\r\n]+\\)*[^\\/:*?""<>|\r\n]*", RegexOptions.IgnoreCase);

      MatchCollection Matches = Control.Matches(ExceptionString);

      foreach (Match Match in Matches)
      {
        ExceptionString = ExceptionString.Replace(Match.Value, Path.GetFileName(Match.Value));
      }

      return ExceptionString;
    }

    public static string Replace(this string source, string oldValue, string newValue, StringComparison comparisonType)
    {
      if (string.IsNullOrEmpty(source)) return source;
      // An empty oldValue would match at every position, so the source is returned unchanged
      // instead.
      if (string.IsNullOrEmpty(oldValue)) return source;

      StringBuilder StringBuilder = new StringBuilder(source.Length);
      int Start = 0;

      while (true)
      {
        // Matches are found left to right without overlap; each search starts just after the
        // previous match.
        int Index = source.IndexOf(oldValue, Start, comparisonType);

        if (Index < 0)
        {
          break;
        }

        StringBuilder.Append(source, Start, Index - Start);
        StringBuilder.Append(newValue);

        Start = Index + oldValue.Length;
      }

      // Copies the text after the last match; if there was no match, this copies the whole source.
      StringBuilder.Append(source, Start, source.Length - Start);

      return StringBuilder.ToString();
    }

    public static string Replace(this string source, string oldValue, string newValue, bool ignoreCase)
    {
      // Case-sensitive replacement is handed to string.Replace.
      if (!ignoreCase)
        return source.Replace(oldValue, newValue);

      int indexOfNextChange, cursor, charIndex, count;
      indexOfNextChange = cursor = charIndex = count = 0;

      string sourceUpper = source.ToUpper();
      string oldValueUpper = oldValue.ToUpper();

      int oldLength = oldValue.Length;
      int newLength = newValue.Length;
      // Sizes the buffer for the largest possible number of matches, source.Length / oldLength.
      // For example, a 10-char source, 2-char oldValue and 5-char newValue give 5 * 3 = 15 extra
      // slots, 25 in total.
      int additionalLength = (source.Length / oldLength) * (newLength - oldLength);
      char[] result = new char[source.Length + Math.Max(0, additionalLength)];

      while ((indexOfNextChange = sourceUpper.IndexOf(oldValueUpper, cursor, StringComparison.Ordinal)) != -1)
      {
        for (int i = cursor; i < indexOfNextChange; ++i)
          result[charIndex++] = source[i];
        for (int j = 0; j < newValue.Length; ++j)
          result[charIndex++] = newValue[j];
        cursor = indexOfNextChange + oldLength;
      }

      // The cursor stays 0 only when nothing matched, because a match at index 0 still moves it to
      // oldLength.
      if (cursor == 0)
        return source;
      for (int i = cursor; i < source.Length; ++i)
        result[charIndex++] = source[i];

      return new string(result, 0, charIndex);
    }

    public static string Left(this string value, int length)
    {
      // Null stays null, and length is clamped to the range 0 to value.Length.
      return value?.Substring(0, Math.Min(Math.Max(0, length), value.Length));
    }

    public static string Right(this string value, int length)
    {
      // Takes the last characters with the same clamping, so "abcdef".Right(2) starts at 4 and
      // gives "ef", and Right(10) gives the whole string.
      return value?.Substring(value.Length - Math.Min(Math.Max(0, length), value.Length), Math.Min(Math.Max(0, length), value.Length));
    }

    public static string TrimStart(this string target, string trimString, StringComparison comparisonType)
    {
      if (string.IsNullOrEmpty(trimString)) return target;

      string result = target;
      // Removes the prefix repeatedly, so "abab-x" with "ab" becomes "-x".
      while (result.StartsWith(trimString, comparisonType))
      {
        result = result.Substring(trimString.Length);
      }

      return result;
    }

    public static void AddRange<TKey, TValue>(this Dictionary<TKey, TValue> target, Dictionary<TKey, TValue> source)
    {
      if (target == null) throw new ArgumentNullException("target");
      if (source == null) throw new ArgumentNullException("source");

      // Keys already in target keep their values; only new keys from source are added.
      foreach (KeyValuePair<TKey, TValue> entry in source)
        if (!target.ContainsKey(entry.Key))
          target.Add(entry.Key, entry.Value);
    }
  }
  #endregion
}
