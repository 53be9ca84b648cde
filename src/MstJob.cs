/*
 * Keeps a fixed in-code list of six jobs, each with an id, a code and a display name, and looks
 * them up by id or by code.
 */
using System;

/// <summary>
/// マスターデータ「ジョブ（MstJob）」のデータ
/// </summary>
public class MstJob
{
    private int id;
    private string code; // サブスキルCSVと対応付ける用
    private string name;

    private static MstJob[] mJobs = new MstJob[] {
        new MstJob(1, "JOB_FIGHTER", "剣士"),
        new MstJob(2, "JOB_KNIGHT", "騎士"),
        new MstJob(3, "JOB_CLERIC", "僧侶"),
        new MstJob(4, "JOB_MAGICIAN", "魔法使い"),
        new MstJob(5, "JOB_ARCHER", "弓使い"),
        new MstJob(6, "JOB_MARSHALLARTIST", "武闘家")
    };

    public MstJob(int id, string code, string name)
    {
        this.id = id;
        this.code = code;
        this.name = name;
    }

    /// <summary>
    /// ID
    /// </summary>
    public int Id
    {
        get { return id; }
        set { id = value; }
    }
    /// <summary>
    /// 職業名
    /// </summary>
    public string Name
    {
        get { return name; }
        set { name = value; }
    }
    public string Code
    {
        get { return code; }
        set { code = value; }
    }

    /// <summary>
    /// Array.Find returns the first match, or null when nothing matches. The result is the shared
    /// entry in mJobs, so using its setters changes what every later lookup sees.
    /// </summary>
    public static MstJob FindById(int id)
    {
        return Array.Find(mJobs, j => j.Id == id);
    }

    public static MstJob FindByCode(string code)
    {
        return Array.Find(mJobs, j => j.Code == code);
    }
}
