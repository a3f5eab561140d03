/*
 * Resolves app-specific external storage paths under a Riverbend folder: one under the external
 * files directory for the error log, and picture folders whose File objects are stored in
 * PictureInfo's static fields. GetDirectoryForPictures caches the picture path after its first
 * success, and both picture methods rethrow failures as a new Exception that carries the directory
 * URI.
 */
using System;
using Android.App;
using Java.IO;

namespace LorveNex.Droid.Helpers
{
    public class FileSystemUtils
    {
       

        private static string pictureDir = null;
        private static object picLock = new object();
      
   
        /// <summary>
        /// Passing the data directory's absolute path as the type puts the result under the app's
        /// external files area; Riverbend is only named here, not created.
        /// </summary>
        public static string getExternalAppStorageFolder()
        {
            Java.IO.File ObjFile = Application.Context.GetExternalFilesDir(Android.OS.Environment.DataDirectory.AbsolutePath);
            return System.IO.Path.Combine(ObjFile.AbsolutePath, "Riverbend");


        }
        public static void CreateDirectoryForPictures()
        {
            try
            {
                Java.IO.File[] dirs = new Java.IO.File[5];
                // The five-element array is replaced by the returned one, and dirs[0] is the first
                // media directory.
                dirs = Application.Context.GetExternalMediaDirs();

                PictureInfo._dir = new Java.IO.File(dirs[0].AbsolutePath, "Riverbend");
                if (!PictureInfo._dir.Exists())
                {
                    // Mkdirs also creates any missing parent folders.
                    PictureInfo._dir.Mkdirs();
                }

                // The temp folder lives under the Pictures type of the external files area, not
                // under the media directory.
                PictureInfo._temp = new File(Application.Context
                    .GetExternalFilesDir(Android.OS.Environment.DirectoryPictures)
                    , "temp");
                if (!PictureInfo._temp.Exists())
                {
                    PictureInfo._temp.Mkdirs();
                }
            }
            catch (Exception _exp)
            {
                throw new Exception("Utils could not create directory " + PictureInfo._dir.ToURI() + " " + _exp.Message);

            }
        }
        public static string GetDirectoryForPictures()
        {
            try
            {
                // The null check runs outside the lock; once the path is cached, later calls
                // return it without touching storage.
                if(pictureDir == null)
                {
                    lock (picLock)
                    {
                        Java.IO.File[] dirs = new Java.IO.File[5];
                        dirs = Application.Context.GetExternalMediaDirs();

                        PictureInfo._dir = new Java.IO.File(dirs[0], "Riverbend");
                        if (!PictureInfo._dir.Exists())
                        {
                            PictureInfo._dir.Mkdirs();
                        }
                        pictureDir = PictureInfo._dir.AbsolutePath;

                    }

                    return PictureInfo._dir.AbsolutePath;
                }

                return pictureDir;
            }
            catch (Exception _exp)
            {
                throw new Exception("Utils could not create directory " + PictureInfo._dir.ToURI() + " " + _exp.Message);

            }
        }

    }
}
