using System.Configuration;

namespace CaoProv.Amazon.AWSS3.Configuration
{
    #region AddController define
    /// <summary>
    /// AddControllerのオプション引数設定値敵な列挙型
    /// <para>配列へのアクセス位置ともなるので順次型の追加は試用の範囲で行うこと</para>
    /// </summary>
    public enum AddControllerOption
    {
        /// <summary>
        /// バケット名称
        /// </summary>
        Bucket = 0,

        /// <summary>
        /// アクセスキー
        /// </summary>
        AccessKeyID = 1,

        /// <summary>
        /// シークレットアクセスキー
        /// </summary>
        SecretAccessKey = 2,

        /// <summary>
        /// プロトコル
        /// </summary>
        Protocol = 3,

        /// <summary>
        /// バケットにアクセスするためのエンドポイント（例:bucket.storage.example）
        /// </summary>
        Endpoint = 4,

        /// <summary>
        /// AmazonのリージョンエンドポイントURL
        /// </summary>
        RegionEndpoint = 5
    }

    /// <summary>
    /// Marks whether an option must be supplied.
    /// </summary>
    public enum AddControllerOptionAttribute
    {
        ///<summary>
        /// 必須
        ///</summary>
        Required = 0
        ///<summary>
        /// 任意
        ///</summary>
        ,Optional = 1
    }
    #endregion
}
