/*
 * Builds an absolute file URI for a named image in the Images folder under the application's base
 * directory.
 */
using System;
using System.IO;

namespace Belnonex.Common
{
    public static class FileUtilities
    {
        public static string GetImageUriPath(string imageName)
        {
            return new Uri(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Images", imageName)).AbsoluteUri;
        }
    }
}
