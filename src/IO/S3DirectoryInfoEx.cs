/*
 * Wraps the AWS SDK's S3 folder objects as a tree with '/'-style full names, for a bucket opened
 * by GetRoot, which stores the client and root folder in the shared per-bucket cache. Upload
 * copies local files and folders into the bucket. CopyTo, MoveTo and Download walk this folder's
 * direct children; subfolders go through the matching SubDirectory helper, which rebuilds the
 * relative path and recurses through the child's own method. Path lookups go through GetS3Object,
 * which enumerates the subtree with EnumerateS3Objects and matches on FullName, so GetRoot must
 * run before any other call for that bucket.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Amazon;
using Amazon.S3;
using Amazon.S3.IO;
using Amazon.S3.Model;
using CaoProv.Amazon.AWSS3.Configuration;
using S3ObjectKeyEx = System.String;
using S3ObjectNameEx = System.String;
using S3ObjectVirtualPathEx = System.String;


namespace CaoProv.Amazon.AWSS3.IO
{
    public class S3DirectoryInfoEx : S3ObjectBase, IS3Object
    {
        /// <summary>
        /// SDK folder this object wraps; listing, subfolder creation and deletion all go through
        /// it.
        /// </summary>
        private S3DirectoryInfo _dirInfo;

        internal S3DirectoryInfoEx(S3DirectoryInfoEx parent, S3DirectoryInfo currentDir, S3ObjectKeyEx s3ObjectKey)
            : base(parent, currentDir, s3ObjectKey)
        {
            _dirInfo = currentDir;

            // Construction fails when the SDK reports the folder missing, so Create makes the
            // folder before wrapping it.
            if (!_dirInfo.Exists) {
                throw new DirectoryNotFoundException(ExceptionMessage.NotFoundFileOrDirectory);
            }
        }

        /// <summary>
        /// Version of the assembly that holds the SDK's S3 client, read by reflection.
        /// </summary>
        public static String SdkVersion
        {
            get
            {
                return typeof(AmazonS3Client).Assembly.GetName().Version.ToString();
            }
        }

        /// <summary>
        /// Builds a client from the option dictionary and checks that the bucket exists, or creates
        /// it when bucketCreate is set. It then caches the client and a root folder under the
        /// bucket's name and returns that root. The dictionary must hold the Bucket, AccessKeyID,
        /// SecretAccessKey, Endpoint and RegionEndpoint keys, because the indexer throws
        /// KeyNotFoundException on a missing key.
        /// </summary>
        public static S3DirectoryInfoEx GetRoot(Dictionary<AddControllerOption, String> optionDic, Boolean useHttp, Boolean bucketCreate = false)
        {
            // An empty Endpoint means the standard service is used; a non-empty RegionEndpoint
            // selects the region by its system name.
            Boolean useAWS = String.IsNullOrEmpty(optionDic[AddControllerOption.Endpoint]);
            Boolean useRegion = !String.IsNullOrEmpty(optionDic[AddControllerOption.RegionEndpoint]);

            var endpoint = RegionEndpoint.APNortheast1;
            if (useRegion) {
                endpoint = RegionEndpoint.GetBySystemName(optionDic[AddControllerOption.RegionEndpoint]);

                //説明 : 無効な文字列を指定した場合、APNortheast1が返ってくる。
                if (endpoint.DisplayName == RegionEndpoint.GetBySystemName("xxxx").DisplayName) {
                    throw new ArgumentException(ExceptionMessage.WrongArgument);
                }
            }

            // Region settings win whenever either flag holds. No Endpoint and no region gives
            // APNortheast1; an Endpoint with no region gives a ServiceURL set to that Endpoint;
            // both set gives the region, and the Endpoint is not used.
            AmazonS3Config config = (useAWS || useRegion) ? new AmazonS3Config { RegionEndpoint = endpoint} :
                                                            new AmazonS3Config { ServiceURL = optionDic[AddControllerOption.Endpoint]};

            // UseHttp is only set when asked for, leaving the SDK default otherwise.
            if (useHttp) {
                config.UseHttp = useHttp;
            }
            var client = new AmazonS3Client(optionDic[AddControllerOption.AccessKeyID], optionDic[AddControllerOption.SecretAccessKey], config);

            S3DirectoryInfo dirInfo = null;
            // ListBuckets returns the buckets the credentials can see, and the name must match
            // exactly.
            if (client.ListBuckets().Buckets.Any(o => o.BucketName == optionDic[AddControllerOption.Bucket]))
            {
                dirInfo = new S3DirectoryInfo(client, optionDic[AddControllerOption.Bucket]);
            }
            else if (bucketCreate)
            {
                dirInfo = new S3DirectoryInfo(client, optionDic[AddControllerOption.Bucket]);
                dirInfo.Create();
            }
            else {
                throw new DirectoryNotFoundException(ExceptionMessage.NotFoundFileOrDirectory);
            }

            // The root has an empty key, so its FullName is '/'. A later GetRoot for the same
            // bucket replaces the cached client and root, and the S3 property of objects in that
            // bucket then finds the new client.
            S3Cache[dirInfo.Name] = new InternalS3Cache {
                                                       s3 = client,
                                                       root = new S3DirectoryInfoEx(null, dirInfo, "")
                                                   };


            return S3Cache[dirInfo.Name].root;
        }

        /// <summary>
        /// ローカルパスからS3にアップロードするコマンド
        /// 指定bucket配下の無い場合アップロード先のディレクトリを作成
        /// 指定bucket配下にある場合 ディレクトリ      : srcの名称はS3Objectのものを確認し(名称がなければ作成する)
        ///                              カレントが存在すれば、その配下へsrcを再帰的にcopyする
        ///                          ファイル          : (名称がなければ作成する)
        ///                              上書き指定が有効ならそのままcopyする
        ///                              上書き指定が無効ならばそのまま何もしない
        /// </summary>
        /// <param name="bucketName">AmazonS3のバケット名</param>
        /// <param name="srcLocalPath">ローカルのパス</param>
        /// <param name="destS3Path">S3オブジェクトパス</param>
        /// <param name="overwrite">上書き設定の有無</param>
        /// <param name="strFileName">ファイル名（CL機能指定用。通常は""を設定すること）</param>
        public static void Upload(String bucketName, String srcLocalPath, S3ObjectVirtualPathEx destS3Path, Boolean overwrite, String strFileName = "") {
            //bucket確認
            if (!S3Cache.Keys.Contains(bucketName)) {
                // The bucket must have been opened by GetRoot, since the client and root are taken
                // from the cache.
                throw new DirectoryNotFoundException(ExceptionMessage.NotFoundFileOrDirectory);
            }
            //src local path 不正チェック
            assertInvalidPath(srcLocalPath);
            //local path確認
            if (!File.Exists(srcLocalPath) && !Directory.Exists(srcLocalPath)) {
                throw new IOException(ExceptionMessage.NotFoundFileOrDirectory);
            }
            
            // The attributes decide the branch: a folder is copied as a subfolder of the
            // destination, a file as one object.
            var attr = File.GetAttributes(srcLocalPath);
            
            //------------- 指定パス情報等取得 -------------
            //ファイルからファイルへの上書きの場合dest末尾に'/'を含まないため、Pathに'/'がないパスの場合は、
            //src locatPath の最終要素を add してコピーし過去のコードを流用できるようにする
            if (!attr.HasFlag(FileAttributes.Directory) && destS3Path.EndsWith(UnixPath.DirectorySeparatorChar.ToString())) {
                // A file sent to a path ending in '/' is named from strFileName when one is given,
                // otherwise from the local file name; for example C:\data\b.txt sent to /x/ gives
                // /x/b.txt.
                if (!String.IsNullOrWhiteSpace(strFileName)) {
                    //OPT引数に設定があれば対象ファイル名として処理する
                    destS3Path = UnixPath.Combine(destS3Path, strFileName);
                }
                else {
                    var fileInfo = new FileInfo(srcLocalPath);
                    destS3Path = UnixPath.Combine(destS3Path, fileInfo.Name);
                }

            }
            else if (attr.HasFlag(FileAttributes.Directory)) {
                //srcPathが dirの場合は、DEST-Pathの最後に'/'を追加しておく。
                destS3Path = UnixPath.AddEndSeparator(destS3Path);
            }

            var client = S3Cache[bucketName].s3;
            var root = S3Cache[bucketName].root;
            // Exact FullName lookup, which gives null when nothing is at that path.
            var s3Object = root.GetS3Object(destS3Path);
            
            //------------- コピー処理 -------------
            //srcがdirパスなら
            if (attr.HasFlag(FileAttributes.Directory))
            {
                //サブのdestPathがファイルを持っていればいれば、それを使う
                //無ければ作成する
                var createDest = (s3Object as S3DirectoryInfoEx) ?? root.Create(destS3Path,"") as S3DirectoryInfoEx;
                
                //サブのlocalPathを直列化
                var dirInfo = new DirectoryInfo(srcLocalPath);
                //サブのdestpathに、directoryがなければ生成する
                var subDirKey = WindowsPath.Combine(createDest.S3Objectkey, dirInfo.Name);
                // The local folder's own name becomes a subfolder of the destination: C:\data sent
                // to /x/ uses /x/data/, reusing it when it already exists.
                var searchobject = root.GetS3Object(subDirKey);
                var getDest = (searchobject as S3DirectoryInfoEx) ?? createDest.Create(dirInfo.Name, FileSystemType.Directory) as S3DirectoryInfoEx;
                
                // Each child is uploaded by recursion into that subfolder. Child files land under
                // their own names because the destination ends with '/', and child folders add one
                // more level. The optional file name is not passed on.
                foreach (var child in dirInfo.GetFileSystemInfos())
                {
                    Upload(bucketName, child.FullName, getDest.FullName, overwrite);
                }
            }
            else
            {
                //overwrite がfalseであれば、この後何もすることはない。
                if (!overwrite && s3Object != null) {
                    // When the object exists and overwrite is off, the upload is skipped without
                    // error.
                    return;
                }

                //宛先にファイルが存在しない場合は新たに生成する
                if (s3Object == null)
                {
                    // A missing parent folder chain is built first. The object key is the parent's
                    // key plus the name, and the SDK uploads the local file under that key.
                    var pS3Path = UnixPath.GetDirectoryName(destS3Path);
                    var name = UnixPath.GetFileName(destS3Path);
                    var parent = root.GetS3Object(pS3Path) ?? root.Create(pS3Path,"");
                    var objectKey = WindowsPath.Combine(parent.S3Objectkey, name);
                    var info = new S3FileInfo(client, bucketName, objectKey);
                    info.CopyFromLocal(srcLocalPath);
                }
                else {
                    //存在し上書きが許可ならば、同じパスにコピー
                    if (s3Object is S3FileInfoEx)
                    {
                        // An existing file is replaced through SetRawData, which first reads the
                        // whole local file into memory.
                        s3Object.SetRawData(File.ReadAllBytes(srcLocalPath));
                    }
                    else {
                        // A folder at the destination path cannot be replaced by a file.
                        throw new IOException(ExceptionMessage.AlreadyExistsFileOrDirectory);
                    }
                }
            }
        }


        /// <summary>
        /// Finds the folder at S3Path or, when it is missing, creates each of its segments from the
        /// root down: /a/b/ gives folder a, then a/b. Throws when the path names a file. With a
        /// non-empty s3Name it also creates an empty file of that name inside and returns it;
        /// otherwise it returns the folder.
        /// </summary>
        private IS3Object Create(S3ObjectVirtualPathEx S3Path, S3ObjectNameEx s3Name)
        {
            IS3Object s3Object = GetS3Object(S3Path);
            if (s3Object == null) {
                s3Object = GetS3Object(UnixPath.DirectorySeparatorChar.ToString());

                var foldername = S3Path.Split(UnixPath.DirectorySeparatorChar).Where(o => !String.IsNullOrEmpty(o)).ToList();
                foreach (var folder in foldername) {
                    s3Object = s3Object.Create(folder, FileSystemType.Directory);
                }
            }

            if (s3Object is S3FileInfoEx) {
                throw new IOException(ExceptionMessage.AlreadyExistsFileOrDirectory);
            }
            if (!String.IsNullOrEmpty(s3Name))
            {
                s3Object = s3Object.Create(s3Name, FileSystemType.File);
            }
            return s3Object;

        }


        #region オーバライド
        public override Int32 Size
        {
            // Sums the direct children's sizes. Child folders add their own subtree through this
            // same property, so the result covers the whole tree, and each access lists the
            // folders again.
            get { return EnumerateS3Objects("*",SearchOption.TopDirectoryOnly).Sum(s3Object => s3Object.Size); }
        }

        /// <summary>
        /// Makes a subfolder or an empty file named s3ObjectName directly under this folder and
        /// wraps it with this folder as parent; any other type gives null.
        /// </summary>
        public override IS3Object Create(S3ObjectNameEx s3ObjectName, FileSystemType type)
        {
            var objectKeyName = WindowsPath.Combine(S3Objectkey, s3ObjectName);
            IS3Object result = null;

            if (type == FileSystemType.Directory) {
                // The folder is created through the SDK first, with its '/' turned to the SDK's '\',
                // so a folder name such as "sub/" makes the key "sub/".
                var dirInfo = _dirInfo.CreateSubdirectory(UnixPath.ToWindowsPath(s3ObjectName));
                // The folder key must end in a separator so that its FullName ends in '/', which
                // GetS3Object and IsFolderString use to tell a folder from a file of the same
                // name.
                if (!objectKeyName.EndsWith(UnixPath.DirectorySeparatorChar.ToString()) && 
                    !objectKeyName.EndsWith(WindowsPath.DirectorySeparatorChar.ToString()))
                {
                    objectKeyName += WindowsPath.DirectorySeparatorChar;
                }
                result = new S3DirectoryInfoEx(this, dirInfo, objectKeyName);
            }
            else if (type == FileSystemType.File) {
                var fileInfo = new S3FileInfo(S3, _dirInfo.Bucket.Name, objectKeyName);
                // Creating and closing at once writes an empty object, so the S3FileInfoEx
                // constructor finds it existing instead of throwing.
                fileInfo.Create().Close();
                result = new S3FileInfoEx(this, fileInfo, objectKeyName);

            }

            return result;
        }

        /// <summary>
        /// Exact lookup: a path matches only an object whose FullName is the same string.
        /// </summary>
        public override IS3Object GetS3Object(S3ObjectVirtualPathEx s3Path)
        {
            return GetS3Object(s3Path, true);
        }

        /// <summary>
        /// 同階層に同じファイル名でファイル、ディレクトリが共存できるので、それを判別する場合はboolにtrueを直接
        /// </summary>
        /// <param name="s3Path"></param>
        public IS3Object GetS3Object(S3ObjectVirtualPathEx s3Path, Boolean isSpecificateType)
        {
            // Rooted paths are searched in this folder's subtree, while relative ones are resolved
            // against FullName and looked up again. The result is null when nothing matches.
            if (s3Path.StartsWith(WindowsPath.DirectorySeparatorChar.ToString()) ||
                s3Path.StartsWith(UnixPath.DirectorySeparatorChar.ToString()))
            {
                if (root.FullName == s3Path) {
                    return root;
                }

                // With the '/' root, the target path is passed to the enumeration so that it only
                // descends into folders on the way to it.
                var basename = (root.FullName == UnixPath.DirectorySeparatorChar.ToString()) ? 
                                s3Path : 
                                "";
                var folder = UnixPath.IsFolderString(s3Path);
                IS3Object result = null;
                foreach (var s3Object in EnumerateS3Objects("*", SearchOption.AllDirectories, basename))
                {
                    if (isSpecificateType) {
                        //ファイル単体指定
                        if (s3Object.FullName != s3Path) {
                            continue;
                        }

                        result = s3Object;
                        break;
                    }
                    else {
                        // Loose match on the path with or without a trailing '/'. When both a file
                        // /a/b and a folder /a/b/ exist, the one of the requested kind wins; if
                        // only the other kind exists, it is still returned.
                        if ((s3Object.FullName == UnixPath.AddEndSeparator(s3Path)) ||
                            (s3Object.FullName == UnixPath.DelEndSeparator(s3Path)))
                        {
                            result = s3Object;
                            if (UnixPath.IsFolderString(s3Object.FullName) == folder) {
                                break;
                            }
                        }
                    }
                }

                return result;
            }

            var absolutePath = UnixPath.GetAbsolutePath(FullName, s3Path);
            return GetS3Object(absolutePath,isSpecificateType);
        }

        /// <summary>
        /// このオブジェクトがディレクトリの場合、配下のオブジェクトをローカルパスにコピーする。
        /// このオブジェクトがファイルの場合、ローカルパスにこのオブジェクト名でコピーする。
        /// </summary>
        /// <param name="s3Path">ローカルパス</param>
        /// <param name="overwrite">上書き指定</param>
        public override void CopyTo(S3ObjectVirtualPathEx s3Path, Boolean overwrite)
        {
            // Resolves the destination folder and creates it if needed, then copies this folder's
            // children into it; copying /a/ to /b/ fills /b/a/.
            var dirInfoEx = getS3DirectoryInfo(s3Path, overwrite);

            if (dirInfoEx == null)
            {
                throw new IOException(ExceptionMessage.InvalidFilePath);
            }
            if (dirInfoEx != null)
            {
                foreach (var s3Object in EnumerateS3Objects("*", SearchOption.TopDirectoryOnly))
                {
                    if (s3Object is S3DirectoryInfoEx)
                    {
                        // Subfolders go through CopyToSubDirectory, which makes the matching
                        // folder at the destination first.
                        CopyToSubDirectory(dirInfoEx.FullName, s3Object, overwrite);
                    }
                    else
                    {
                        // A file copied to a destination ending in '/' keeps its own name.
                        s3Object.CopyTo(dirInfoEx.FullName, overwrite);
                    }
                }
            }
        }

        /// <summary>
        /// このオブジェクトのサブディレクトリを対象パス配下にコピーする
        /// </summary>
        /// <param name="destPath">コピー先のパス（イメージとしてはs3ObjectのParent)を指定</param>
        /// <param name="s3Object">ローカルパスにコピーするs3Object</param>
        /// <param name="overwrite">上書き指定の有無</param>
        public void CopyToSubDirectory(S3ObjectVirtualPathEx destPath, IS3Object s3Object, Boolean overwrite)
        {
            //ローカルパスにサブパスを合成する
            var relativePath = s3Object.FullName.Substring(FullName.Length);
            // The child's path relative to this folder is appended to destPath: this /a/, child
            // /a/sub/ and destPath /b/a/ give /b/a/sub/.
            var destDir = UnixPath.Combine(destPath, relativePath);

            destDir = UnixPath.AddEndSeparator(destDir);

            //対象パスが存在しない場合は新たにフォルダを生成する（再帰的に処理するのでdestPathの親フォルダは存在している）
            var parent = root.GetS3Object(UnixPath.GetParentPath(destDir));

            // The target folder is made in its parent first, so the child's CopyTo below finds it
            // already present.
            parent.Create(UnixPath.GetFolderName(destDir), FileSystemType.Directory);

            //最後が/になっているとDestがfolderとして認識され、overwrite=falseの場合正常に処理されないので
            //最後の'/'を削除
            destDir = UnixPath.DelEndSeparator(destDir);
            
            //destDirをファイルとして上書き処理を行う
            s3Object.CopyTo(destDir, overwrite);
        }

        /// <summary>
        /// 配下のオブジェクトを s3Path 配下に移動し、このディレクトリを削除する。
        /// </summary>
        /// <param name="s3Path">移動先のパス</param>
        /// <param name="overwrite">上書き指定</param>
        public override void MoveTo(S3ObjectVirtualPathEx s3Path, Boolean overwrite)
        {
            // Same destination rules as CopyTo, with the children moved in one at a time.
            var dirInfoEx = getS3DirectoryInfo(s3Path, overwrite);

            if (dirInfoEx != null)
            {
                foreach (var s3Object in EnumerateS3Objects("*", SearchOption.TopDirectoryOnly))
                {
                    if (s3Object is S3DirectoryInfoEx)
                    {
                        MoveToSubDirectory(dirInfoEx.FullName, s3Object, overwrite);
                    }
                    else
                    {
                        s3Object.MoveTo(dirInfoEx.FullName, overwrite);
                    }
                }
            }

            // This folder is removed without recursion once its children have been moved out.
            Delete(false);
        }

        /// <summary>
        /// このオブジェクトのサブディレクトリを対象パス配下に移動する
        /// </summary>
        /// <param name="destPath">移動先のパス（イメージとしてはs3ObjectのParent)を指定</param>
        /// <param name="s3Object">移動するs3Object</param>
        /// <param name="overwrite">上書き指定の有無</param>
        public void MoveToSubDirectory(S3ObjectVirtualPathEx destPath, IS3Object s3Object, Boolean overwrite)
        {
            //ローカルパスにサブパスを合成する
            var relativePath = s3Object.FullName.Substring(FullName.Length);
            // Same path rebuild as in CopyToSubDirectory: this /a/, child /a/sub/ and destPath
            // /b/a/ give /b/a/sub/.
            var destDir = UnixPath.Combine(destPath, relativePath);

            //対象パスが存在しない場合は新たにフォルダを生成する（再帰的に処理するのでdestPathの親フォルダは存在している）
            var parent = root.GetS3Object(UnixPath.GetParentPath(destDir));

            // Made before the child's MoveTo, so the destination is present when the child
            // resolves it.
            parent.Create(UnixPath.GetFolderName(destDir), FileSystemType.Directory);

            //最後が/になっているとDestがfolderとして認識され、overwrite=falseの場合正常に処理されないので
            //最後の'/'を削除
            destDir = UnixPath.DelEndSeparator(destDir);
            //destDirをファイルとして上書き処理を行う
            s3Object.MoveTo(destDir, overwrite);
        }

        public override void Delete(Boolean recursive)
        {
            // The bucket root, whose FullName is '/', cannot be deleted.
            if (FullName == UnixPath.DirectorySeparatorChar.ToString())
            {
                throw new NotSupportedException(ExceptionMessage.NotSupportedFunction);
            }
            _dirInfo.Delete(recursive);
        }

        /// <summary>
        /// S3オブジェクトのディレクトリをローカルにダウンロードする(Downloadの呼び出しの階層はローカルパスまで含むので注意)
        /// </summary>
        /// <param name="localPath">ローカルの保存パス</param>
        /// <param name="overwrite">ローカルファイルを上書きするか</param>
        public override void Download(String localPath, Boolean overwrite)
        {
            // A path naming an existing file is refused. The folder is written under localPath
            // with its own name, or straight into localPath for the root.
            assertInvalidPath(localPath);
            if (File.Exists(localPath))
            {
                throw new IOException(ExceptionMessage.InvalidFilePath);
            }

            var info = new DirectoryInfo(localPath);

            var folderName = FullName == UnixPath.DirectorySeparatorChar.ToString() ? "": Name;

            // For example, folder /a/ downloaded to C:\out gives C:\out\a.
            var destDir = new DirectoryInfo(WindowsPath.Combine(info.FullName, folderName));
            
            assertInvalidPath(destDir.FullName);
            // Keeps a folder name such as '..' from placing the result outside localPath.
            assertInsideFolder(info.FullName, destDir.FullName);

            var s3Objects = EnumerateS3Objects("*", SearchOption.TopDirectoryOnly);
            // Every child path is checked before any local folder is made, so a bad name stops the
            // download with nothing written.
            foreach (var s3Object in s3Objects)
            {
                assertInvalidPath(s3Object.FullName);
            }

            if (!destDir.Exists)
            {
                destDir.Create();
            }

            foreach (var s3Object in s3Objects)
            {
                // Subfolders pass through DownloadSubDirectory, and files are written under their
                // own names directly.
                if (s3Object is S3DirectoryInfoEx)
                {
                    DownloadSubDirectory(destDir.FullName, s3Object, overwrite);
                }
                else
                {
                    s3Object.Download(destDir.FullName, overwrite);
                }
            }
        }

        /// <summary>
        /// このオブジェクトのサブディレクトリを対象パス配下にコピーする
        /// </summary>
        /// <param name="localPath">コピー先のパス（イメージとしてはs3ObjectのParent)を指定</param>
        /// <param name="s3Object">ローカルパスにコピーするs3Object</param>
        /// <param name="overwrite">上書き指定の有無</param>
        public void DownloadSubDirectory(S3ObjectVirtualPathEx localPath, IS3Object s3Object, Boolean overwrite)
        {
            //ローカルパスにサブパスを合成する

            var relativePath = s3Object.FullName.Substring(FullName.Length);

            // Rebuilds the child's local folder, which must stay inside localPath: this /a/, child
            // /a/sub/ and localPath C:\out\a give C:\out\a\sub\.
            var destDir = new DirectoryInfo(WindowsPath.Combine(localPath, relativePath));
            assertInsideFolder(localPath, destDir.FullName);
            //対象パスが存在しない場合は新たにフォルダを生成する（再帰的に処理するのでlocalPathの親フォルダは存在している）
            if (!destDir.Exists)
            {
                destDir.Create();
            }

            // The child receives localPath, its parent, because its own Download appends its Name.
            s3Object.Download(localPath, overwrite);
        }

        /// <summary>
        /// Throws unless path is baseFolder itself or lies below it, comparing full paths
        /// case-insensitively with trailing separators trimmed. The separator in the prefix test
        /// keeps C:\outside from passing for C:\out.
        /// </summary>
        private static void assertInsideFolder(String baseFolder, String path)
        {
            var basePath = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            var fullPath = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            if (!String.Equals(fullPath, basePath, StringComparison.OrdinalIgnoreCase) &&
                !fullPath.StartsWith(basePath + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
            {
                throw new IOException(ExceptionMessage.InvalidFilePath);
            }
        }

        /// <summary>
        /// このオブジェクトが配下に持つオブジェクトのファイル、フォルダを昇順に返す
        /// </summary>
        /// <param name="searchPattern">==== ディレクトリ・フォルダのサーチパターン指定は機能しないので不要。再帰指定で返される。 ====
        /// 検索パターン
        /// </param>
        /// <param name="searchOption">検索オプションを TopDirectoryOnly、または AllDirectories にして、
        /// 現在のディレクトリだけを含めるか、サブ ディレクトリを含めるかを指定します。
        /// </param>
        /// <param name="pathAbsolute">指定パス起点で再帰を行自下処理のみ戻り値を返す</param>
        /// <returns>指定パス配下のオブジェクトを返す</returns>
        public override IEnumerable<IS3Object> EnumerateS3Objects(S3ObjectNameEx searchPattern, SearchOption searchOption, S3ObjectVirtualPathEx pathAbsolute = "")
        {
            // The pattern becomes an anchored regex matched against each child's full name, not
            // its bare name. '*' matches any run of characters, '?' at most one, and every other
            // character only itself, so '*' keeps every child.
            var regex = new Regex("^"
            + Regex.Escape(searchPattern)
                .Replace("\\*", ".*")
                .Replace("\\?", ".?")
            + "$");

            // The SDK lists only this folder's direct entries, and deeper levels come from the
            // recursion below. Because the method yields, the listing runs as the caller iterates.
            var fileSystemInfos = _dirInfo.EnumerateFileSystemInfos("*", SearchOption.TopDirectoryOnly);
            foreach (var s3Object in fileSystemInfos)
            {
                // Each key joins this folder's key and the entry name, and folder keys get a
                // trailing separator so that their FullName ends in '/'.
                var path = WindowsPath.Combine(S3Objectkey, s3Object.Name);
                IS3Object s3ChildObject = (s3Object.Type == FileSystemType.File)
                                            ? new S3FileInfoEx(this, s3Object as S3FileInfo, path)
                                            : new S3DirectoryInfoEx(this, s3Object as S3DirectoryInfo, path + WindowsPath.DirectorySeparatorChar);

                //sarchPatternにあっていれば 戻り値として返す。
                if (regex.IsMatch(s3ChildObject.FullName)) {
                    yield return s3ChildObject;
                }

                //下位要素に再帰
                if ((s3Object.Type == FileSystemType.Directory) && (searchOption == SearchOption.AllDirectories)) {
                    //指定パスの要素数配列を超えない場合
                    if (!String.IsNullOrEmpty(pathAbsolute)) {
                        // With a target path, only a folder whose segments form a leading part of
                        // it is entered, such as /a/ for target /a/b/c. The loop then stops, so
                        // entries listed after it are not returned. Folders off the path, or
                        // deeper than it, are not entered.
                        var u_childname = UnixPath.PrefixPath(UnixPath.DelEndSeparator(s3ChildObject.FullName)).Split(UnixPath.DirectorySeparatorChar);
                        var u_parent = UnixPath.PrefixPath(pathAbsolute).Split(UnixPath.DirectorySeparatorChar);

                        if (u_childname.Length <= u_parent.Length) {
                            var u_childsubpath = String.Join(UnixPath.DirectorySeparatorChar.ToString(), u_childname, 0, u_childname.Length);
                            var u_parentsubpath = String.Join(UnixPath.DirectorySeparatorChar.ToString(), u_parent, 0, u_childname.Length);

                            if (u_childsubpath == u_parentsubpath) {
                                foreach (var subobject in s3ChildObject.EnumerateS3Objects(searchPattern, searchOption, pathAbsolute)) {
                                    yield return subobject;
                                }

                                //サブ等の必要な順序に並んでいるので、処理の必要なし
                                break;
                            }
                        }
                    }
                        else {
                            // Without a target path every subfolder is walked, and each folder is
                            // returned before its contents.
                            foreach (var subobject in s3ChildObject.EnumerateS3Objects(searchPattern, searchOption)) {
                                yield return subobject;
                            }
                    }
                }
            }
        }

        #region 使用しない
        /// <summary>
        /// A folder has no content of its own, so the four content accessors throw.
        /// </summary>
        public override String GetString()
        {
            throw new NotSupportedException(ExceptionMessage.NotSupportedFunction);
        }

        public override Byte[] GetRawData()
        {
            throw new NotSupportedException(ExceptionMessage.NotSupportedFunction);
        }

        public override void SetString(String value)
        {
            throw new NotSupportedException(ExceptionMessage.NotSupportedFunction);
        }

        public override void SetRawData(Byte[] value)
        {
            throw new NotSupportedException(ExceptionMessage.NotSupportedFunction);
        }

        #endregion
        #endregion
        #region Private Methods
        /// <summary>
        /// Resolves the destination folder for CopyTo and MoveTo, creating it when missing. It
        /// refuses destinations that are files, this folder itself, or a place inside this folder.
        /// </summary>
        private S3DirectoryInfoEx getS3DirectoryInfo(S3ObjectVirtualPathEx s3Path, Boolean overwrite)
        {
            var destPath = s3Path;
            var destInputpath = s3Path;

            if (String.IsNullOrEmpty(s3Path))
            {
                throw new ArgumentException(String.Format(ExceptionMessage.ArgumentNull, "Destination File"));
            }

            if (!UnixPath.IsPathRooted(destPath)) { //not IsPathFullyQualified since expected argument string is windows path
                // Relative paths resolve against the parent's FullName, so a bare name points next
                // to this folder, not inside it.
                destPath = UnixPath.GetAbsolutePath(ParentFullName, destPath);
            }

            destPath = UnixPath.AddEndSeparator(destPath);

            //ターゲットの取得し、存在チェック
            //ターゲットがファイルの場合失敗
            var parent = root.GetS3Object(destPath);
            // Without a trailing '/', a folder that does not exist yet is created in its parent.
            var newFolder = parent == null && !UnixPath.IsFolderString(destInputpath);
            if (newFolder) {
                // A missing path without '/' names a folder still to be made, so its parent must
                // exist instead.
                parent = root.GetS3Object(UnixPath.GetParentPath(destPath));
            }
            if (parent == null || parent is S3FileInfoEx) {
                throw new IOException(ExceptionMessage.InvalidFilePath);
            }

            //最後が'/'で終わる場合は同階層にdir名でファイルがないか調べる
            String fullpath;
            IS3Object dest;

            //設定が'/'ではなく、'/'で終わる場合
            if (destInputpath != UnixPath.DirectorySeparatorChar.ToString() && 
                destInputpath.EndsWith(UnixPath.DirectorySeparatorChar.ToString()))
            {
                // A path ending in '/' means inside that folder, so the destination is that folder
                // plus this folder's name; copying /a/ to /b/ targets /b/a/.
                fullpath = UnixPath.AddEndSeparator(UnixPath.Combine(parent.FullName, Name));
                dest = root.GetS3Object(fullpath);
            }
            else if (newFolder)
            {
                // The new folder takes the full resolved path and is created at the end.
                fullpath = destPath;
                dest = null;
            }
            else 
            {
                //END'/'を含まない場合
                if (parent.FullName != UnixPath.DirectorySeparatorChar.ToString() && 
                    parent.FullName.EndsWith(UnixPath.DirectorySeparatorChar.ToString()))
                {
                    fullpath = UnixPath.GetParentPath(parent.FullName);
                }
                else {
                    fullpath = parent.FullName;
                }
                // Otherwise the existing folder itself is the destination.
                dest = parent;
            }

            //destがファイルでないか調べる
            if (dest is S3FileInfoEx) {
                throw new IOException(ExceptionMessage.AlreadyExistsFileOrDirectory);
            }

            //相対パスで同一ODであるが同一パスでない
            if (FullName == UnixPath.AddEndSeparator(fullpath))
            {
                // Refuses a destination that resolves to this folder.
                throw new IOException(String.Format(ExceptionMessage.SameCopyDirectoryPath, FullName, fullpath));
            }

            //絶対パスで同一ODであるが同一パスでない
            if (!UnixPath.IsFolderString(s3Path) && destPath == FullName)
            {
                throw new IOException(String.Format(ExceptionMessage.SameCopyDirectoryPath, destPath, FullName));
            }

            //移動配下チェック
            if (fullpath.StartsWith(FullName))
            {
                // A destination starting with this folder's FullName lies inside it: /a/ sent to
                // /a/x/ would copy into its own subtree.
                throw new IOException(String.Format(ExceptionMessage.SubDirectoryCopyFilePath, fullpath, FullName));
            }

            //移動は名称も変える
            dest = dest ?? parent.Create(UnixPath.GetFolderName(fullpath), FileSystemType.Directory);

            // A missing destination is created in parent, under the last segment of fullpath,
            // before it is returned.
            return dest as S3DirectoryInfoEx;
        }
        #endregion
    }
}
