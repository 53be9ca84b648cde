/*
 * Stateless extension helpers for arrays, strings and dates, mostly thin wrappers over Array,
 * string, parse and BitConverter calls. The ToStrings overloads and ToHexString turn a null array
 * into an empty result. The string parsers swallow failures and return 0, false or
 * DateTime.MinValue. The array helpers such as Paginate and Merge expect non-null input and throw
 * otherwise.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using Belrador.System.Crypt;


/// <summary>
/// 汎用ライブラリメソッド
/// ほぼLINQ
/// </summary>
static class Extensions
{
    /// <summary>
    /// Objet配列をstring配列に型変換する
    /// </summary>
    public static string[] ToStrings(this object[] objectArray)
    {
        if (objectArray == null)
        {
            return new  string[0];
        }
        // Null elements become empty strings, so {1, null, "x"} gives {"1", "", "x"}.
        return Array.ConvertAll(objectArray,(o) => o == null ? string.Empty : o.ToString());
    }

    /// <summary>
    /// int配列をstring配列に型変換する
    /// </summary>
    public static string[] ToStrings(this int[] intArray)
    {
        if (intArray == null)
        {
            return new  string[0];
        }
        return Array.ConvertAll(intArray,(i) => i.ToString());
    }

    /// <summary>
    /// float配列をstring配列に変換する
    /// </summary>
    public static string[] ToStrings(this float[] floatArray)
    {
        if (floatArray == null)
        {
            return new  string[0];
        }
        // Float text follows the current culture, so 1.5 can come out as "1,5".
        return Array.ConvertAll(floatArray,(f) => f.ToString());
    }
    
    /// <summary>
    /// 文字列を配列のように連結する
    /// ex) new string[]{"a","b","c"}.Join(",") => "a,b,c"
    /// </summary>
    public static string Join(this IEnumerable<string> stringArray, string separator = ",")
    {
        return string.Join(separator,stringArray);
    }

    /// <summary>
    /// 文字列を配列化する
    /// ex) "abcde".Repeat(2) => new string[]{"abcde","abcde"}
    /// </summary>
    public static string[] Repeat(this  string baseString, int count)
    {
        // A count of 0 gives an empty array. A negative count throws OverflowException when the
        // array is allocated.
        string[] result = new string[count];
        for(int i =0;i < result.Length;i++)
        {
            result[i] = baseString;
        }
        return result;
    }

    /// <summary>
    /// 文字列を指定された引数でフォーマットする
    /// </summary>
    public static string FormatWith(this string format, params object[] args)
    {
        // Throws FormatException when a placeholder such as {2} has no matching argument.
        return string.Format(format,args);
    }

    /// <summary>
    /// 配列からnullの要素を削除する
    /// </summary>
    public static T[] NotNull<T>(this T[] sourceArray)
    {
        // For value types no element is ever null, so the result is a full copy. A new array is
        // returned either way.
        return Array.FindAll(sourceArray,(entry) => entry != null);
    }


    /// <summary>
    /// 配列の要素を指定された関数で変換する
    /// </summary>
    public static TOut[] Convert<TIn,TOut>(this TIn[] sourceArray,Converter<TIn,TOut> func)
    {
        return Array.ConvertAll(sourceArray,func);
    }

    /// <summary>
    /// IEnumerableを配列化する
    /// </summary>
    public static T[] ToArray<T>(this IEnumerable<T> enumerable)
    {
        // Enumerates the source once into a list, so a lazy sequence is evaluated at this call.
        List<T> seed = new List<T>();
        var enumerater = enumerable.GetEnumerator();
        while(enumerater.MoveNext())
        {
            seed.Add(enumerater.Current);
        }
        return seed.ToArray();
    }

    /// <summary>
    /// 数値型文字列かを判定する
    /// </summary>
    public static bool IsNumeric(this string target)
    {
        double tmp;
        // NumberStyles.Any with the current culture accepts signs, separators, currency symbols,
        // exponents and parentheses. So "1e3" and "(5)" count as numeric, though ToInteger gives 0
        // for both.
        return double.TryParse(target,NumberStyles.Any,null,out tmp);  
    }

    /// <summary>
    /// 数値型文字列に変換する。数値型でない場合は0を返す
    /// </summary>
    public static int ToInteger(this string target)
    {
        // A value that is numeric but not a plain integer, such as "1.5", gives 0.
        int result;
        // Null, empty and out-of-range input such as "3000000000" also give 0.
        return int.TryParse(target, out result) ? result : 0;
    }

    /// <summary>
    /// バイナリーを16進数文字列に変換して返す
    /// </summary>
    /// <returns>The string.</returns>
    /// <param name="binary">Binary.</param>
    public static string ToHexString(this byte[] binary)
    {
        if (binary == null)
        {
            return string.Empty;
        }
        // BitConverter gives dash-separated uppercase pairs. Lowercasing and removing the dashes
        // turns {0x0A, 0xFF} into "0aff".
        return System.BitConverter.ToString(binary).ToLower().Replace("-", string.Empty);
    }  

    /// <summary>
    /// 日付文字列をDateTimeに変換する
    /// </summary>
    public static DateTime ToDateTime(this string dateTimeString)
    {
        DateTime dt;
        // Parsing follows the current culture, so the same date text can give different results on
        // different devices.
        if(DateTime.TryParse(dateTimeString,out dt))
        {
            return dt;
        }
        Debug.LogWarning("文字列が日付として認識できないため最小値を返します。 str:" + dateTimeString);
        // DateTime.MinValue is the failure value, so callers can tell bad input only by comparing
        // against it.
        return DateTime.MinValue;
    }

    /// <summary>
    /// 日付をISO形式の文字列に変換する
    /// </summary>
    public static string ToISO8601(this DateTime dt)
    {
        return DateUtil.ToISO8601(dt);
    }

    /// <summary>
    /// 配列要素をページ単位に分割する
    /// </summary>
    public static T[] Paginate<T>(this T[] entireList,int itemsPerPage,int page)
    {
        // Pages start at 1. Example: 10 items, 4 per page, page 3 gives fromIndex 8 and size
        // min(2, 4) = 2, so the result holds items 8 and 9.
        var fromIndex = (page - 1) * itemsPerPage;
        // A page that starts exactly at the end gives an empty array. Any later page gives a
        // negative size, and array creation throws OverflowException. Page 0 gives a negative
        // start index, and ConstrainedCopy throws ArgumentOutOfRangeException.
        var toIndex   = Math.Min( entireList.Length - fromIndex, itemsPerPage);

        T[] pageList  = new T[toIndex];
        Array.ConstrainedCopy(entireList,fromIndex,pageList,0,toIndex);
        
        return pageList;
    }

    /// <summary>
    /// 配列を指定された数で分割した場合のページ数を取得する
    /// </summary>
    public static int PageTotal(this object[] entireList, int itemsPerPage)
    {
        // Rounds a partial last page up: 10 items at 4 per page gives ceil(2.5) = 3, and an empty
        // array gives 0.
        return (int)Math.Ceiling((float)entireList.Length / (float)itemsPerPage);
    }
    
    /// <summary>
    /// 配列２つをマージする。
    /// </summary>
    public static T[] Merge<T>(this T[] sourceArray1,T[] sourceArray2)
    {
        // Throws if either array is null. The result holds sourceArray1's items first, then
        // sourceArray2's.
        T[] mergedArray = new T[sourceArray1.Length + sourceArray2.Length];
        sourceArray1.CopyTo(mergedArray,0);
        sourceArray2.CopyTo(mergedArray,sourceArray1.Length);
        return mergedArray;
    }

    /// <summary>
    /// MD5ハッシュ化する
    /// </summary>
    public static string ToMD5(this string source)
    {
        return Belrador.System.Crypt.Hash.Md5Sum(source);
    }
}
