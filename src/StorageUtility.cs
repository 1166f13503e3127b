using System;
using System.IO.Compression;
using UnityEngine;

/// <summary>
/// ストレージを使用したファイル操作
/// </summary>
public static class StorageUtility {

    /// <summary>
    /// ストレージにオブジェクトのシリアライズデータを保存する
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="storageType"></param>
    /// <param name="filePath"></param>
    /// <param name="crypteKey"></param>
    /// <param name="obj"></param>
    /// <returns></returns>
    public static bool SaveObject<T>(StorageManager.StorageType storageType, string filePath, string crypteKey, T obj)
    {
        // Exceptions from key creation or encryption are turned into false here; SaveObjectUnsafe
        // lets them through.
        try {

            return SaveObjectUnsafe(storageType, filePath, crypteKey, obj);
        }
        catch (Exception ex) {

            Debug.LogWarning("SaveObject Error : " + ex.Message);

            return false;
        }
    }

    /// <summary>
    /// ストレージにオブジェクトのシリアライズデータを保存する(セーフではない)
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="storageType"></param>
    /// <param name="filePath"></param>
    /// <param name="crypteKey"></param>
    /// <param name="obj"></param>
    /// <returns></returns>
    public static bool SaveObjectUnsafe<T>(StorageManager.StorageType storageType, string filePath, string crypteKey, T obj)
    {
        //暗号鍵生成
        string aesKey = Crypter.CreatePassword(Crypter.CRYPT_AES_KEY_LENGTH);
        //json化してaesKeyで暗号化
        string cryptedSrcJson = string.Empty;
        Crypter.EncryptAes(crypteKey, obj, aesKey, out cryptedSrcJson);

        //保存するデータ
        string saveString = aesKey + cryptedSrcJson;

        //ストレージに保存
        return StorageManager.Save(storageType, filePath, saveString);
    }

    /// <summary>
    /// ストレージからシリアライズデータを読み込む
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="storageType"></param>
    /// <param name="filePath"></param>
    /// <param name="crypteKey"></param>
    /// <param name="obj"></param>
    /// <returns></returns>
    public static bool LoadObject<T>(StorageManager.StorageType storageType, string filePath, string crypteKey, out T obj)
    {
        obj = default(T);

        // A file shorter than the key length makes Substring throw, and this catch reports it as
        // false.
        try {

            return LoadObjectUnsafe(storageType, filePath, crypteKey, out obj);
        }
        catch (System.Exception ex) {

            Debug.LogWarning("LoadObject Error : " + ex.Message);

            return false;
        }
    }

    /// <summary>
    /// ストレージからシリアライズデータを読み込む
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="storageType"></param>
    /// <param name="filePath"></param>
    /// <param name="crypteKey"></param>
    /// <param name="obj"></param>
    /// <returns></returns>
    public static bool LoadObjectUnsafe<T>(StorageManager.StorageType storageType, string filePath, string crypteKey, out T obj)
    {

        // 読み込みデータ
        string loadString;

        obj = default(T);

        // ストレージから読み込む
        loadString = string.Empty;
        // A missing file returns false with obj left at default(T).
        if (!StorageManager.Load(storageType, filePath, out loadString)) {
            return (false);
        }
        
        //aesKeyを取得
        string aesKey = loadString.Substring(0, Crypter.CRYPT_AES_KEY_LENGTH);
        //データを取得
        string cryptedSrcJson = loadString.Substring(Crypter.CRYPT_AES_KEY_LENGTH);

        //復号化
        Crypter.DecryptAes(crypteKey, cryptedSrcJson, aesKey, out obj);

        //成功
        return (true);
    }

    /// <summary>
    /// ファイルを削除する
    /// </summary>
    /// <param name="storageType"></param>
    /// <param name="filePath"></param>
    /// <returns></returns>
    public static bool DeleteFile(StorageManager.StorageType storageType, string filePath)
    {

        try {

            return DeleteFileUnsafe(storageType, filePath);
        }
        catch (System.Exception ex) {

            Debug.LogWarning("DeleteFile Error : " + ex.Message);

            return false;
        }
    }

    /// <summary>
    /// ファイルを削除する(セーフではない)
    /// </summary>
    /// <param name="storageType"></param>
    /// <param name="filePath"></param>
    /// <returns></returns>
    public static bool DeleteFileUnsafe(StorageManager.StorageType storageType, string filePath)
    {

        return StorageManager.Delete(storageType, filePath);
    }
}
