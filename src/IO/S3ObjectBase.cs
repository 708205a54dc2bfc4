/*
 * Holds what files and folders share: the wrapped SDK object, the parent link, the key in '\' form
 * and the '/'-rooted FullName. It also keeps a static cache mapping each bucket name to its client
 * and root folder. The root is the object that is its own parent, and the S3 property finds the
 * client by the root's name, so GetRoot must fill the cache first. Equality and hashing use the
 * runtime type and FullName.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Amazon.S3;
using Amazon.S3.IO;
using CaoProv.Amazon.AWSS3.Configuration;
using S3ObjectKeyEx = System.String;
using S3ObjectVirtualPathEx = System.String;
using S3ObjectNameEx = System.String;

namespace CaoProv.Amazon.AWSS3.IO
{
    public abstract class S3ObjectBase : IS3Object, IEquatable<S3ObjectBase>
    {
        private readonly IS3FileSystemInfo currentS3Object;
        /// <summary>
        /// Never null, because the root is stored as its own parent.
        /// </summary>
        protected readonly S3DirectoryInfoEx parent;
        #region properties

        public abstract Int32 Size { get; }

        /// <summary>
        /// 現在のRootのS3オブジェクト情報を返す
        /// </summary>
        public S3DirectoryInfoEx root
        {
            // Walks up the parent chain until it reaches the object whose parent has the same
            // FullName, which is the root set as its own parent.
            get { return (parent.FullName != FullName) ? parent.root : this as S3DirectoryInfoEx; }
        }

        public S3ObjectKeyEx S3Objectkey { get; private set; }
        public S3ObjectKeyEx FullName { get; private set; }
        public S3ObjectNameEx Name
        {
            get { return currentS3Object.Name; }
        }

        public S3ObjectKeyEx ParentFullName
        {
            get { return parent != null ? parent.FullName : ""; }
        }

        public DateTime LastWriteTime
        {
            get { return currentS3Object.LastWriteTime; }
        }

        public Boolean Exists
        {
            get { return currentS3Object.Exists; }
        }
        #endregion
        #region Protected Methods
        /// <summary>
        /// Shared by every instance and keyed by bucket name; it holds one client and root per
        /// bucket, and each GetRoot replaces that bucket's entry.
        /// </summary>
        protected static readonly Dictionary<string, InternalS3Cache> S3Cache = new Dictionary<string, InternalS3Cache>();

        protected class InternalS3Cache
        {
            public IAmazonS3 s3;
            public S3DirectoryInfoEx root;
        }

        protected S3ObjectBase(S3DirectoryInfoEx parent, IS3FileSystemInfo currentS3Object, string s3ObjectKey)
        {
            // A null parent marks the root, which then points to itself.
            this.parent = parent ?? this as S3DirectoryInfoEx;
            this.currentS3Object = currentS3Object;
            this.S3Objectkey = UnixPath.ToWindowsPath(s3ObjectKey);
            // A key of a\b\ gives FullName /a/b/, and the root's empty key gives '/'.
            this.FullName = UnixPath.DirectorySeparatorChar + WindowsPath.ToUnixPath(s3ObjectKey);
        }

        /// <summary>
        /// Throws KeyNotFoundException when no GetRoot has cached this bucket.
        /// </summary>
        protected IAmazonS3 S3 { get { return S3Cache[root.Name].s3; } }

        /// <summary>
        /// Rejects local paths of four kinds before they are used, each with its own
        /// ArgumentException message.
        /// </summary>
        protected static void assertInvalidPath(S3ObjectVirtualPathEx path)
        {
            if (WindowsPath.isLegacyWin32StyleLongPath(path))
            {
                throw new ArgumentException(ExceptionMessage.InvalidWin32LongPath);
            }

            if (WindowsPath.isUncPath(path))
            {
                throw new ArgumentException(ExceptionMessage.InvalidUncPath);
            }

            //Get file inof device names like that CON PRN(microsoft propietary file path prefix)
            if (WindowsPath.isReservedDeviceName(path))
            {
                throw new ArgumentException(ExceptionMessage.InvalidReservedDeviceName);
            }

            //GODモートディレクトリの利用を不正（危険性の回避のため）
            if (WindowsPath.isIncludedGodModeDirectory(path))
            {
                throw new ArgumentException(ExceptionMessage.InvalidClsidPath);
            }
        }

        #endregion


        #region Abstract Methods

        public abstract IS3Object Create(S3ObjectNameEx s3ObjectName, FileSystemType type);
        public abstract void CopyTo(S3ObjectVirtualPathEx s3Path, Boolean overwrite);
        public abstract void MoveTo(S3ObjectVirtualPathEx s3Path, Boolean overwrite);
        public abstract void Delete(Boolean recursive);
        public abstract void Download(S3ObjectVirtualPathEx localPath, Boolean overwrite);
        public abstract IEnumerable<IS3Object> EnumerateS3Objects(S3ObjectNameEx searchPattern, SearchOption searchOption, S3ObjectVirtualPathEx pathAbsolute = "");
        public abstract IS3Object GetS3Object(S3ObjectVirtualPathEx s3Path);

        public abstract String GetString();

        public abstract Byte[] GetRawData();

        public abstract void SetString(String value);

        public abstract void SetRawData(Byte[] value);

        #endregion

        #region Generic Methods

        public override Boolean Equals(object obj)
        {
            return Equals(obj as S3ObjectBase);
        }

        public Boolean Equals(S3ObjectBase other)
        {
            if (other is null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            // Objects of different runtime types are never equal, so a file and a folder with the
            // same FullName differ.
            if (this.GetType() != other.GetType())
                return false;

            return FullName == other.FullName;
        }

        public override int GetHashCode()
        {
            // Hashes only FullName, matching Equals.
            return FullName.GetHashCode();
        }

        public static bool operator ==(S3ObjectBase left, S3ObjectBase right)
        {
            // Nulls are handled here so that Equals is only called on a non-null left side.
            if (left is null && right is null)
                return true;

            if (left is null || right is null)
                return false;

            return left.Equals(right);
        }

        public static bool operator !=(S3ObjectBase left, S3ObjectBase right)
        {
            return !(left == right);
        }

        public override string ToString()
        {
            return FullName;
        }

        #endregion
    }
}
