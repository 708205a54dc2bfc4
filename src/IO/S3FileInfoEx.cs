/*
 * Wraps a single SDK S3 file object in the folder tree, giving it copy, move, delete, local
 * download and whole-object text and byte access. CopyTo and MoveTo resolve their target through
 * getS3FileInfo. That method returns an existing file, a not-yet-written object under a resolved
 * parent folder, or null when the target exists and overwrite is off. Path lookups are handed to
 * the parent folder and the shared root, and the folder-only operations throw
 * NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Amazon.S3.IO;
using CaoProv.Amazon.AWSS3.Configuration;

using S3ObjectNameEx = System.String;
using S3ObjectVirtualPathEx = System.String;


namespace CaoProv.Amazon.AWSS3.IO
{
    public class S3FileInfoEx : S3ObjectBase, IS3Object
    {
        /// <summary>
        /// SDK object that every operation here reads or writes.
        /// </summary>
        private S3FileInfo fileInfo;


        internal S3FileInfoEx(S3DirectoryInfoEx parent, S3FileInfo currentFile, string s3ObjectKey)
            : base(parent, currentFile,s3ObjectKey)
        {
            fileInfo = currentFile;

            // A missing object makes construction fail, so an instance stands for an object that
            // was present when it was wrapped.
            if (!fileInfo.Exists) {
                throw new FileNotFoundException(ExceptionMessage.NotFoundFileOrDirectory);
            }
        }

        public override Int32 Size
        {
            // The SDK length is narrowed to Int32.
            get { return (Int32)fileInfo.Length; }
        }

        /// <summary>
        /// このファイルから指定パスにファイル名を変更してコピーする。
        /// </summary>
        /// <param name="s3Path">コピー先</param>
        /// <param name="overwrite">上書き指定</param>
        public override void CopyTo(S3ObjectVirtualPathEx s3Path,Boolean overwrite)
        {
            // A null result means the target exists and overwrite is off, so nothing is copied.
            var info = getS3FileInfo(s3Path, overwrite);
            if (info != null)
            {
                fileInfo.CopyTo(info, overwrite);
            }
        }

        /// <summary>
        /// このファイルを指定パスに同じファイル名で移動する.Fileが存在しない場合は作成
        /// f2fにした場合s3はオブジェクトが同一判定できるので置き換えなので上書きになる
        /// </summary>
        /// <param name="s3Path">このディレクトの同一階層に存在するディレクトリパス又は同一階層のパス</param>
        /// <param name="overwrite">上書き指定</param>
        public override void MoveTo(S3ObjectVirtualPathEx s3Path,Boolean overwrite)
        {
            var info = getS3FileInfo(s3Path, overwrite);
            if (info != null)
            {
                if (!overwrite && info.Exists) {
                    return;
                }

                // An existing target is deleted before the move, and a path ending in '/' gets
                // this file's name added; moving /a/f.txt to /b/ deletes /b/f.txt first.
                if (info.Exists) {
                    var fullname = s3Path;
                    if (UnixPath.IsFolderString(fullname)) {
                        //projectでの移動は同一名なので問題ない
                        fullname += UnixPath.GetFileName(FullName);
                    }

                    var existingfile = root.GetS3Object(UnixPath.GetAbsolutePath(FullName, fullname));
                    existingfile.Delete(true);
                }
                fileInfo.MoveTo(info);
            }

        }

        /// <summary>
        /// このファイルを削除する
        /// </summary>
        public override void Delete(Boolean recursive)
        {
            // The recursive flag has no meaning for a file and is not used.
            fileInfo.Delete();
        }

        /// <summary>
        /// パス指定されたディレクトリにこのファイルをコピーする
        /// </summary>
        /// <param name="localPath">ローカルのダウンロード先ファイルのパス</param>
        /// <param name="overwrite">上書き指定（trueなら上書き）</param>
        public override void Download(String localPath, Boolean overwrite)
        {
            // A localPath that is an existing folder, or a missing path ending in a separator,
            // receives the file under its own name; C:\out\ gives C:\out\f.txt. Any other path is
            // used as the full file name.
            assertInvalidPath(localPath);
            //指定パスがが存在する場合は、パスの情報の記載が見
            if (File.Exists(localPath) || Directory.Exists(localPath))
            {
                var attr = File.GetAttributes(localPath);

                //ディレクトリだった場合は、継続してそのフォルダにファイルを保存するための、フルバスを作成する
                if (attr.HasFlag(FileAttributes.Directory))
                {
                    var baseFolder = localPath;
                    localPath = WindowsPath.Combine(localPath, Name);
                    // Rejects a file name that would leave the chosen folder.
                    assertInsideFolder(baseFolder, localPath);
                }
            }
            //指定パスがが存在すせず、'/'ならFOLDERを伴うパス
            else if (WindowsPath.IsFolderString(localPath))
            {
                var baseFolder = localPath;
                localPath = WindowsPath.Combine(localPath, Name);
                assertInsideFolder(baseFolder, localPath);
            }
            //else指定パスがFileで完全形になっている。

            assertInvalidPath(localPath);

            // When the local file exists and overwrite is off, the method returns without
            // downloading.
            if (!overwrite && File.Exists(localPath))
            {
                return;
            }

            //ディレクトリがなければつくる
            var folder = WindowsPath.GetDirectoryName(localPath);
            // Missing parent folders are created before the SDK writes the file.
            if (!Directory.Exists(folder)) {
                Directory.CreateDirectory(folder);
            }

            //無いファイルは勝手に作られる(chmodも判定する必要なし)
            fileInfo.CopyToLocal(localPath, overwrite);
        }

        public override IS3Object GetS3Object(S3ObjectVirtualPathEx s3Path)
        {
           // A file has no children, so lookups go through its parent folder, where relative paths
           // resolve against that folder.
           return parent.GetS3Object(s3Path);
        }

        /// <summary>
        /// Stricter than the folder version: path must lie below baseFolder and never equal it, and
        /// only baseFolder has its trailing separators trimmed.
        /// </summary>
        private static void assertInsideFolder(String baseFolder, String path)
        {
            var basePath = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            var fullPath = Path.GetFullPath(path);
            if (!fullPath.StartsWith(basePath + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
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
        public override IEnumerable<IS3Object> EnumerateS3Objects(String searchPattern, SearchOption searchOption, S3ObjectVirtualPathEx pathAbsolute = "")
        {
            //必ずファイル配下に階層は定義しない
            throw new NotSupportedException(ExceptionMessage.NotSupportedFunction);
        }

        public override String GetString()
        {
            // Reads the whole object as text in one go.
            using (StreamReader sr = fileInfo.OpenText())
            {
                return sr.ReadToEnd();
            }
        }

        public override Byte[] GetRawData()
        {
            using (var stream = fileInfo.OpenRead())
            {
                // ReadBytes reads until Length bytes have come or the stream ends.
                return new BinaryReader(stream).ReadBytes((Int32)stream.Length);
            }
        }

        /// <summary>
        /// Disposing the writer and then the stream ends the write with the full text.
        /// </summary>
        public override void SetString(String value)
        {
            using (var stream = fileInfo.OpenWrite())
            using (StreamWriter sw = new StreamWriter(stream))
            {
                sw.Write(value);
            }
        }

        public override void SetRawData(Byte[] value)
        {
            using (Stream fs = fileInfo.OpenWrite())
            {
                fs.Write(value, 0, value.Length);
            }
        }

        public override IS3Object Create(S3ObjectNameEx s3ObjectName, FileSystemType type)
        {
            //必ずファイル配下に階層は定義しない
            throw new NotSupportedException(ExceptionMessage.NotSupportedFunction);
        }

        /// <summary>
        /// Turns s3Path into the SDK object to copy or move onto. A path ending in '/' gets this
        /// file's name added, a relative path is resolved against FullName, and the parent folder
        /// of the result must exist.
        /// </summary>
        private S3FileInfo getS3FileInfo(S3ObjectVirtualPathEx s3Path, Boolean overwrite)
        {
            var destPath = s3Path;

            if (String.IsNullOrEmpty(s3Path))
            {
                throw new ArgumentException(String.Format(ExceptionMessage.ArgumentNull, "Destination File"));
            }

            if (String.IsNullOrEmpty(UnixPath.GetFileName(destPath)))
            {
                destPath = UnixPath.Combine(destPath, Name);
            }

            if (!WindowsPath.IsPathRooted(destPath)) {
                destPath = UnixPath.GetAbsolutePath(FullName, destPath);
            }

            var destDir = UnixPath.AddEndSeparator(UnixPath.GetDirectoryName(destPath));

            //指定パスが ディレクトリで終わる場合
            //dirname/FILE指定 と　dirname/ 指定は別の事
            //後者はディレクトリ配下FILE指定だが、前者は同一階層名で　今いるファイルを置き換える
            //fullpath/filename 指定の場合　fullpath配下の　file の置き換えを意味する
            //fullpath指定及び最後'/'で終わる場合は同階層にdir名でファイルがないか調べる
            //ターゲットの取得し、存在チェック
            var parent = root.GetS3Object(destDir);
            if (parent == null) {
                throw new IOException(ExceptionMessage.InvalidFilePath);
            }

            //コピー先が存在し、且つHDDの場合は通常のコピーが同一パスに対して同名コピーは行えないので
            //その判定を行っている
            var dest = root.GetS3Object(UnixPath.Combine(parent.FullName, UnixPath.GetFileName(destPath)));
            // If the target name is a folder, the file goes inside it under its own name.
            if (dest != null && dest is S3DirectoryInfoEx) {
                parent = dest;
                destPath = UnixPath.Combine(destPath, Name);
                dest = root.GetS3Object(destPath);
            }

            var destFullName = dest != null ? dest.FullName : null;

            //相対パスで同一Fileであるが同一パスでない
            if (FullName == destFullName) {
                // A target that is this file itself is refused.
                throw new IOException(String.Format(ExceptionMessage.SameCopyFilePath, FullName, destFullName));
            }

            //アクセスしたが存在しない場合は、無条件処理
            if (!overwrite && dest != null)
            {
                // A null result tells callers that the target exists and must be left alone.
                return null;
            }

            //Dest ファイル名の変更は認める、このと状態でかかント作成にチェックはいらない
            if (dest == null)
            {
                // A missing target becomes a new SDK object keyed under the parent folder's key;
                // nothing is written until the copy or move.
                var path = WindowsPath.Combine(parent.S3Objectkey, UnixPath.GetFileName(destPath));
                return new S3FileInfo(S3, fileInfo.Directory.Bucket.Name, path);
            }

            // An existing target is overwritten through its own SDK object.
            return (dest as S3FileInfoEx).fileInfo;
        }
    }
}
