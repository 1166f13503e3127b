/*
 * Reads, writes and deletes whole files in one of two storage folders. The string overloads
 * convert to and from UTF-8 and delegate to the byte overloads. Each operation finds its file
 * through GetFilePath, which joins the file name onto the folder from GetStoragePath. The byte
 * overloads and Delete catch exceptions, log a warning and return false. Folder paths are looked
 * up once and cached in static fields: on mobile platforms they come from a native Java class,
 * elsewhere from Unity's Application paths.
 */
using UnityEngine;
using System.IO;

public class StorageManager{

    /// <summary>
    /// Selects the folder; GetStoragePath maps any value outside these two to the temporary cache.
    /// </summary>
    public enum StorageType{
        PERSISTENT_DATA,      // パーシステントデータ
        TEMPORARY_CACHE,      // テンポラリキャッシュ
    }



    /// <summary>
    /// ファイルの取得先となるパス
    /// </summary>
    private static string s_PersistentDataPath;
    /// <summary>
    /// Both static path fields stay null until the matching getter first obtains a non-empty path.
    /// </summary>
    private static string s_TemporaryCachePath;

    /// <summary>
    /// 指定ストレージにデータを保存
    /// </summary>
    /// <param name="storageType"></param>
    /// <param name="fileName"></param>
    /// <param name="base64Data"></param>
    /// <returns></returns>
    public static bool Save(StorageType storageType, string fileName, string base64Data){

        //文字列からbyte配列に変換して保存
        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(base64Data);
        // The byte overload does the file work and the exception handling, and its result is
        // returned unchanged.
        return Save(storageType, fileName, bytes);
    }

    /// <summary>
    /// 指定ストレージにデータを文字列として読み込む
    /// </summary>
    /// <param name="storageType"></param>
    /// <param name="fileName"></param>
    /// <param name="base64Data"></param>
    /// <returns></returns>
    public static bool Load(StorageType storageType, string fileName, out string base64Data){

        // Assigned first so that callers see null when the read fails.
        base64Data = null;

        //取得失敗すれば処理しない
        byte[] bytes;
        if (!Load(storageType, fileName, out bytes)){
            return false;
        }

        //byte配列から文字列に変換
        base64Data = System.Text.Encoding.UTF8.GetString(bytes);

        return true;
    }

    /// <summary>
    /// 指定ストレージにデータを保存
    /// </summary>
    /// <param name="storageType"></param>
    /// <param name="fileName"></param>
    /// <param name="data"></param>
    /// <returns></returns>
    public static bool Save(StorageType storageType, string fileName, byte[] data){

        string path;

        // Any exception from the path lookup, opening or writing lands in the catch below, so the
        // caller gets only true or false.
        try{

            // パス取得
            path = GetFilePath(storageType, fileName);

            // ファイルに保存
            using(FileStream fileStream = new FileStream(path, FileMode.Create, FileAccess.Write))
            using(BinaryWriter binaryWriter = new BinaryWriter(fileStream)){
                // FileMode.Create above truncates an existing file, so the file ends up holding
                // exactly these bytes; a five-byte array gives a five-byte file.
                binaryWriter.Write(data);
            }

            Debug.Log("SaveFile : " + path);

            // ストレージにセーブ成功
            return (true);

        }catch(System.Exception ex){

            // ストレージにセーブ失敗
            Debug.LogWarning(ex.Message);
            return (false);
        }

    }

    /// <summary>
    /// 指定ストレージからデータを取得
    /// </summary>
    /// <param name="storageType"></param>
    /// <param name="fileName"></param>
    /// <param name="data"></param>
    /// <returns></returns>
    public static bool Load(StorageType storageType, string fileName, out byte[] data){

        // Assigned before the try because the catch returns without touching data, so a read that
        // throws leaves data null.
        data = null;

        string path;

        try{

            data = null;

            // パス取得
            path = GetFilePath(storageType, fileName);

            // ファイルを読み込む
            using(FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read))
            using(BinaryReader binaryReader = new BinaryReader(fileStream)){
                // Reads the whole file in one call, sized from the stream's length.
                data = binaryReader.ReadBytes((int)fileStream.Length);
            }

            Debug.Log("LoadFile : " + path);

            // ストレージからロード成功
            return (true);

        }catch(System.Exception ex){

            // ストレージからロード失敗
            Debug.LogWarning(ex.Message);
            return (false);
        }        

    }

    /// <summary>
    /// 指定ストレージからデータを削除
    /// </summary>
    /// <param name="storageType"></param>
    /// <param name="fileName"></param>
    /// <returns></returns>
    public static bool Delete(StorageType storageType, string fileName){

        string path;

        try{

            // パス取得
            path = GetFilePath(storageType, fileName);

            // ファイルを削除
            File.Delete(path);

            // File.Delete does not throw when the file is already absent, so a missing file still
            // reports true.
            Debug.Log("DeleteFile : " + path);
        
            // ファイルの削除成功
            return (true);

        }catch(System.Exception ex){
        
            // ファイルの削除失敗
            Debug.LogWarning(ex.Message);
            return (false);
        }
    }

    /// <summary>
    /// 指定ストレージのフルパスを取得
    /// </summary>
    /// <param name="storageType"></param>
    /// <param name="fileName"></param>
    /// <returns></returns>
    public static string GetFilePath(StorageType storageType, string fileName){

        string storagePath = GetStoragePath(storageType);
        // Path.Combine joins the parts with the platform separator; if fileName is an absolute
        // path, it replaces the storage folder.
        return Path.Combine(storagePath, fileName);
    }


    /// <summary>
    /// 指定ストレージのパスを取得
    /// </summary>
    /// <param name="storageType"></param>
    /// <returns></returns>
    public static string GetStoragePath(StorageType storageType){

        switch(storageType){
            case StorageType.PERSISTENT_DATA:
                return GetStoragePathForPersistentData();
            case StorageType.TEMPORARY_CACHE:
                return GetStoragePathForTemporaryCache();
        }

        // Reached only for enum values not listed above, such as a cast integer; those fall back
        // to the temporary cache.
        return GetStoragePathForTemporaryCache();
    }

    // @brief PersistentData保存パスを取得(外部ストレージ対応)
    public static string GetStoragePathForPersistentData(){

        // キャッシュにあればキャッシュを返す
        if(!string.IsNullOrEmpty(s_PersistentDataPath)){
            // A null or empty path is never treated as cached, so a lookup that produced nothing
            // is tried again on the next call.
            return s_PersistentDataPath;
        }

        string path = null;

        // パスを取得
        if(Application.isMobilePlatform){
            
            // On mobile platforms the folder comes from a static GetFilesDir call on a native Java
            // class.
            AndroidJavaClass jp = new AndroidJavaClass("com.osomatsusanpo.photoplugin.PhotoProc");
            path = jp.CallStatic<string>("GetFilesDir");
        }else{
            path = Application.persistentDataPath;
        }

        // Stored so that later calls return at the check above without querying the platform
        // again.
        s_PersistentDataPath = path;

        return s_PersistentDataPath;
    }

    // @brief TemporaryCache保存パスを取得(外部ストレージ対応)
    public static string GetStoragePathForTemporaryCache(){

        // キャッシュにあればキャッシュを返す
        if(!string.IsNullOrEmpty(s_TemporaryCachePath)){
            return s_TemporaryCachePath;
        }

        string path = null;

        // パスを取得
        if (Application.isMobilePlatform){
            
            // Uses the same native class as the persistent path, here asked for GetCacheDir.
            AndroidJavaClass jp = new AndroidJavaClass("com.osomatsusanpo.photoplugin.PhotoProc");
            path = jp.CallStatic<string>("GetCacheDir");
        }else{
            path = Application.temporaryCachePath;
        }

        s_TemporaryCachePath = path;

        return s_TemporaryCachePath;
    }
}
