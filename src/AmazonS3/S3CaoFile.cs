/*
 * Wraps one S3 object, either a file or a directory held as an IS3Object in currentObject, as a
 * CAO provider file. FinalInitialize finds or creates that object, either under a parent S3CaoFile
 * that must be a directory or from the controller's root using a rooted path in the option string.
 * Other members, except CreateFile's and Copy's own early checks, call assertObjectDeleted first,
 * so an object removed from the store raises IOException instead of returning stale data. Members
 * log any exception's full text and rethrow it unchanged, and their finally blocks write a
 * command-executed trace whether or not they fail.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Configuration.Install;
using System.Collections.Concurrent;
using ORiN2.CAO.Provider.Utility;
using ORiN2.ManagedCaoProvBase;
using CaoProv.Amazon.AWSS3.AmazonS3;
using CaoProv.Amazon.AWSS3.Configuration;
using CaoProv.Amazon.AWSS3.IO;
namespace CaoProv.Amazon.AWSS3.AmazonS3
{
    /// <summary>
    /// A directory creates its children through CreateFile, and each child then resolves its path
    /// in FinalInitialize with the directory as parent.
    /// </summary>
    internal class S3CaoFile : CaoManagedProvFile
    {
        /// <summary>
        /// Returns FileAttributes.Directory (16) for a directory object and FileAttributes.Normal
        /// (128) for anything else, cast to int for the CAO interface.
        /// </summary>
        public override int Attribute
        {
            get
            {
                try
                {
                    // Checked before the type test so that an object deleted since initialization
                    // fails here instead of reporting an attribute.
                    assertObjectDeleted();
                    if(currentObject is S3DirectoryInfoEx)
                    {
                        return (int)FileAttributes.Directory;
                    }
                    return (int)FileAttributes.Normal;
                }
                catch(Exception ex)
                {
                    // The bare throw keeps the original stack trace for callers after the error
                    // text is logged.
                    TraceEx.TraceError(ex.ToString());
                    throw;
                }
                finally
                {
                    // Runs on success and on failure, so the trace shows every call even when an
                    // exception escapes.
                    TraceEx.TraceInformation(TraceMessage.CommandExecuted, "S3CaoFile.Attribute");
                }
            }
        }
        public override int Size
        {
            get
            {
                try
                {
                    assertObjectDeleted();
                    // The size comes from the wrapped object as an int, for files and directories
                    // alike.
                    return currentObject.Size;
                }
                catch(Exception ex)
                {
                    TraceEx.TraceError(ex.ToString());
                    throw;
                }
                finally
                {
                    TraceEx.TraceInformation(TraceMessage.CommandExecuted, "S3CaoFile.Size");
                }
            }
        }
        public override string Type
        {
            get
            {
                try
                {
                    assertObjectDeleted();
                    // Only files have a type: the extension comes from the object name, so
                    // "a.tar.gz" gives ".gz". Directories get NotSupportedException.
                    if(currentObject is S3FileInfoEx)
                    {
                        return System.IO.Path.GetExtension(currentObject.Name);
                    } else
                    {
                        throw new NotSupportedException(ExceptionMessage.NotSupportedFunction);
                    }
                }
                catch(Exception ex)
                {
                    TraceEx.TraceError(ex.ToString());
                    throw;
                }
                finally
                {
                    TraceEx.TraceInformation(TraceMessage.CommandExecuted, "S3CaoFile.Type");
                }
            }
        }
        /// <summary>
        /// Acquire the time of the last update (Last WriteTime).
        /// </summary>
        public override object DateLastModified
        {
            get
            {
                try
                {
                    assertObjectDeleted();
                    // LastWriteTime is returned boxed as object, as the CAO property type
                    // requires.
                    return currentObject.LastWriteTime;
                }
                catch(Exception ex)
                {
                    TraceEx.TraceError(ex.ToString());
                    throw;
                }
                finally
                {
                    TraceEx.TraceInformation(TraceMessage.CommandExecuted, "S3CaoFile.DateLastModified");
                }
            }
        }
        public override object Value
        {
            get
            {
                try
                {
                    assertObjectDeleted();
                    // Reading Type here means a directory throws NotSupportedException before any
                    // data is read. The == match is case-sensitive, so only ".txt" is returned as
                    // a string and ".TXT" falls through to raw bytes.
                    if(Type == ".txt")
                    {
                        return currentObject.GetString();
                    } else
                    {
                        return currentObject.GetRawData();
                    }
                }
                catch(Exception ex)
                {
                    TraceEx.TraceError(ex.ToString());
                    throw;
                }
                finally
                {
                    TraceEx.TraceInformation(TraceMessage.CommandExecuted, "S3CaoFile.Value::get");
                }
            }
            set
            {
                try
                {
                    assertObjectDeleted();
                    // A string value is stored through SetString. Any other value, null included,
                    // is cast to byte[]; a value of another type throws InvalidCastException
                    // before the store is touched.
                    if(value is string)
                    {
                        currentObject.SetString((string)value);
                    } else
                    {
                        currentObject.SetRawData((byte[])value);
                    }
                }
                catch(Exception ex)
                {
                    TraceEx.TraceError(ex.ToString());
                    throw;
                }
                finally
                {
                    TraceEx.TraceInformation(TraceMessage.CommandExecuted, "S3CaoFile.Value::set");
                }
            }
        }
        public override string Path
        {
            get
            {
                try
                {
                    assertObjectDeleted();
                    // The full name of the wrapped object is its path in the store.
                    return currentObject.FullName;

                }
                catch(Exception ex)
                {
                    TraceEx.TraceError(ex.ToString());
                    throw;
                }
                finally
                {
                    TraceEx.TraceInformation(TraceMessage.CommandExecuted, "S3CaoFile.Path");
                }
            }
        }
        /// <summary>
        /// Assigned only in FinalInitialize. Every other member dereferences it, so all of them
        /// depend on initialization having succeeded.
        /// </summary>
        private IS3Object currentObject;
        protected override void FinalInitialize(string bstrName, string bstrOption, CaoManagedProvBase parent)
        {
            try
            {
                // The option string supplies fileName, filePath, createFlag and fileType. A
                // missing or empty fileName is rejected at once.
                AddFileParser parser = new AddFileParser();
                parser.parseOption(bstrOption);
                if(string.IsNullOrEmpty(parser.fileName))
                {
                    throw new ArgumentException(string.Format(ExceptionMessage.ArgumentNull, "FileName"));
                }
                // A name containing the Windows separator is rejected on both branches, because
                // store paths use the Unix separator.
                if(parser.fileName.Contains(WindowsPath.DirectorySeparatorChar))
                {
                    throw new IOException(ExceptionMessage.InvalidFilePath);
                }
                if(parent is S3CaoFile)
                {
                    // Under a parent file, a name may contain the Unix separator only if
                    // UnixPath.IsFolderString accepts it. A plain file name must be a single
                    // segment.
                    if(!UnixPath.IsFolderString(parser.fileName) && parser.fileName.Contains(UnixPath.DirectorySeparatorChar))
                    {
                        throw new IOException(ExceptionMessage.InvalidFilePath);
                    }
                    S3CaoFile parentS3File = parent as S3CaoFile;
                    // Children can be added only under a directory; a file parent gives
                    // NotSupportedException.
                    if(parentS3File.currentObject is S3DirectoryInfoEx)
                    {
                        IS3Object parentS3Object = parentS3File.currentObject;
                        // The name is looked up relative to the parent's full name. GetObject
                        // returns null when nothing matches, which includes a folder-style path
                        // that resolves to a non-folder.
                        currentObject = GetObject(parentS3Object, UnixPath.Combine(parentS3Object.FullName, parser.fileName));
                        // Without createFlag, a missing object is an error. With it, an existing
                        // object is reused and not recreated.
                        if(!parser.createFlag && currentObject == null)
                        {
                            throw new IOException(ExceptionMessage.NotFoundFileOrDirectory);
                        }
                        // Create runs only when the lookup found nothing, using the requested file
                        // type.
                        currentObject = currentObject ?? parentS3File.currentObject.Create(parser.fileName, parser.fileType);
                    } else
                    {
                        throw new NotSupportedException(ExceptionMessage.NotSupportedFunction);
                    }
                } else
                {
                    CaoManagedProvController parentController = parent as CaoManagedProvController;
                    // A name that contains the separator and is not a folder string passes only
                    // when fileName and filePath are both exactly the separator alone. Any other
                    // combination throws InvalidFilePath.
                    if(parser.fileName.Contains(UnixPath.DirectorySeparatorChar) && !UnixPath.IsFolderString(parser.fileName))
                    {
                        if(parser.fileName != UnixPath.DirectorySeparatorChar.ToString() || parser.filePath != UnixPath.DirectorySeparatorChar.ToString())
                        {
                            throw new IOException(ExceptionMessage.InvalidFilePath);
                        }
                    }
                    // filePath must be rooted as judged by WindowsPath.IsPathRooted before it is
                    // resolved against the controller root.
                    if(!WindowsPath.IsPathRooted(parser.filePath))
                    {
                        throw new IOException(ExceptionMessage.PathRootedError);
                    }
                    // The containing folder is resolved from the controller root. It must exist,
                    // or DirectoryNotFoundException is thrown, and it must not be a file.
                    IS3Object parentS3Object = parentController.root.GetS3Object(parser.filePath);
                    if(parentS3Object == null)
                    {
                        throw new DirectoryNotFoundException(ExceptionMessage.NotFoundFileOrDirectory);
                    }
                    if(parentS3Object is S3FileInfoEx)
                    {
                        throw new IOException(ExceptionMessage.InvalidFilePath);
                    }
                    // This lookup starts from the controller root with the combined full path,
                    // whereas the branch above starts from the parent directory.
                    currentObject = GetObject(parentController.root, UnixPath.Combine(parentS3Object.FullName, parser.fileName));
                    if(!parser.createFlag && currentObject == null)
                    {
                        throw new IOException(ExceptionMessage.NotFoundFileOrDirectory);
                    }
                    // As above, an object is created in the resolved folder only when it does not
                    // already exist.
                    currentObject = currentObject ?? parentS3Object.Create(parser.fileName, parser.fileType);
                }
            }
            catch(Exception ex)
            {
                TraceEx.TraceError(ex.ToString());
                throw;
            }
            finally
            {
                TraceEx.TraceInformation(TraceMessage.CommandExecuted, "S3CaoFile.FinalInitialize");
                TraceEx.TraceInformation(TraceMessage.CommandOption, string.Format("bstrName=[{0}],bstrOption=[{1}]", bstrName ?? "null", bstrOption ?? "null"));
            }
        }
        /// <summary>
        /// Returns a bare instance and ignores name and option. The new object's path is set later
        /// in its own FinalInitialize, with this file as parent.
        /// </summary>
        protected override CaoManagedProvFileBase CreateFile(string name, string option)
        {
            try
            {
                assertObjectDeleted();
                if(currentObject is S3DirectoryInfoEx)
                {
                    return new S3CaoFile();
                } else
                {
                    throw new NotSupportedException(ExceptionMessage.NotSupportedFunction);
                }
            }
            catch(Exception ex)
            {
                TraceEx.TraceError(ex.ToString());
                throw;
            }
            finally
            {
                TraceEx.TraceInformation(TraceMessage.CommandExecuted, "S3CaoFile.CreateFile");
            }
        }
        public override object get_FileNames(string bstrOption)
        {
            try
            {
                assertObjectDeleted();
                OptionStringParser opt = new OptionStringParser(bstrOption);
                // With no Filter option, "*" is used. A filter beginning with the separator
                // returns an empty array and enumerates nothing.
                string filter = "*";
                if(opt.ContainsKey("Filter"))
                {
                    filter = opt["Filter"];
                }
                if(filter.StartsWith(UnixPath.DirectorySeparatorChar.ToString()))
                {
                    return new string[0];
                }
                // A non-empty AllDirectorys value replaces Filter entirely and searches
                // recursively. Otherwise only the top level is searched with Filter.
                if(opt.ContainsKey("AllDirectorys") && !string.IsNullOrEmpty(opt["AllDirectorys"]))
                {
                    filter = opt["AllDirectorys"];
                    return currentObject.EnumerateS3Objects(filter, SearchOption.AllDirectories, "").Select(s3File =>
                    {
                        // A directory name gets the separator appended, so a directory "logs" is
                        // listed as "logs" followed by the separator, and callers can tell
                        // directories from files.
                        return s3File is S3FileInfoEx ? s3File.Name : s3File.Name + UnixPath.DirectorySeparatorChar;
                    }).ToArray();
                } else
                {
                    return currentObject.EnumerateS3Objects(filter, SearchOption.TopDirectoryOnly, "").Select(s3File =>
                    {
                        return s3File is S3FileInfoEx ? s3File.Name : s3File.Name + UnixPath.DirectorySeparatorChar;
                    }).ToArray();
                }
            }
            catch(Exception ex)
            {
                TraceEx.TraceError(ex.ToString());
                throw;
            }
            finally
            {
                TraceEx.TraceInformation(TraceMessage.CommandExecuted, "S3CaoFile.get_FileNames");
                TraceEx.TraceInformation(TraceMessage.CommandOption, string.Format("bstrOption=[{0}]", bstrOption ?? "null"));
            }
        }
        public override void Copy(string bstrName, string bstrOption)
        {
            try
            {
                // The name is checked before the existence check, so a name containing the Windows
                // separator is rejected even if the object has been deleted.
                if(bstrName.Contains(WindowsPath.DirectorySeparatorChar))
                {
                    throw new IOException(ExceptionMessage.InvalidFilePath);
                }
                assertObjectDeleted();
                OptionStringParser opt = new OptionStringParser(bstrOption);
                // Overwrite defaults to false. When the option is present it must parse with
                // bool.TryParse, which ignores case ("True", "false"); any other text throws
                // ArgumentException.
                bool overwrite = false;
                if(opt.ContainsKey("Overwrite") && !bool.TryParse(opt["Overwrite"], out overwrite))
                {
                    throw new ArgumentException(string.Format(ExceptionMessage.ArgumentNull, "Overwrite"));
                }
                currentObject.CopyTo(bstrName, overwrite);
            }
            catch(Exception ex)
            {
                TraceEx.TraceError(ex.ToString());
                throw;
            }
            finally
            {
                TraceEx.TraceInformation(TraceMessage.CommandExecuted, "S3CaoFile.Copy");
                TraceEx.TraceInformation(TraceMessage.CommandOption, string.Format("bstrName=[{0}],bstrOption=[{1}]", bstrName ?? "null", bstrOption ?? "null"));
            }
        }
        public override void Move(string bstrName, string bstrOption)
        {
            try
            {
                assertObjectDeleted();
                OptionStringParser opt = new OptionStringParser(bstrOption);
                bool overwrite = false;
                if(opt.ContainsKey("Overwrite") && !bool.TryParse(opt["Overwrite"], out overwrite))
                {
                    throw new ArgumentException(string.Format(ExceptionMessage.ArgumentNull, "Overwrite"));
                }
                // The destination name goes to MoveTo unchanged. Only the Overwrite option is
                // parsed, with the same rules as Copy.
                currentObject.MoveTo(bstrName, overwrite);
            }
            catch(Exception ex)
            {
                TraceEx.TraceError(ex.ToString());
                throw;
            }
            finally
            {
                TraceEx.TraceInformation(TraceMessage.CommandExecuted, "S3CaoFile.Move");
                TraceEx.TraceInformation(TraceMessage.CommandOption, string.Format("bstrName=[{0}],bstrOption=[{1}]", bstrName ?? "null", bstrOption ?? "null"));
            }
        }
        public override void Delete(string bstrOption)
        {
            try
            {
                assertObjectDeleted();
                // Always passes true to Delete. bstrOption is only written to the trace.
                currentObject.Delete(true);
            }
            catch(Exception ex)
            {
                TraceEx.TraceError(ex.ToString());
                throw;
            }
            finally
            {
                TraceEx.TraceInformation(TraceMessage.CommandExecuted, "S3CaoFile.Delete");
                TraceEx.TraceInformation(TraceMessage.CommandOption, string.Format("bstrOption=[{0}]", bstrOption ?? "null"));
            }
        }
        /// <summary>
        /// Throws IOException whenever the wrapped object reports Exists as false. It is shared by
        /// nearly every member as its first step.
        /// </summary>
        private void assertObjectDeleted()
        {
            if(!currentObject.Exists)
            {
                throw new IOException(ExceptionMessage.NotFoundFileOrDirectory);
            }
        }
        private IS3Object GetObject(IS3Object s3Object, string path)
        {
            IS3Object result = null;
            // Matches S3DirectoryInfoEx and any subclass of it; every other object type uses the
            // single-argument lookup below.
            if(s3Object.GetType().IsSubclassOf(typeof(S3DirectoryInfoEx)) || s3Object.GetType() == typeof(S3DirectoryInfoEx))
            {
                result = (s3Object as S3DirectoryInfoEx).GetS3Object(path, false);
                // When the path is folder-style but the found object's full name is not, the
                // result is discarded. The caller then treats the name as missing and may create a
                // folder instead of reusing a same-named file.
                if(((result != null) && !UnixPath.IsFolderString(result.FullName)) && UnixPath.IsFolderString(path))
                {
                    result = null;
                }
            } else
            {
                result = s3Object.GetS3Object(path);
            }
            return result;
        }
    }
}
