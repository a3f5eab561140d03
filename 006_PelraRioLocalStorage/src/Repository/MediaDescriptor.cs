/*
 * Holds an owner Guid and a file name, set once in the constructor; ToString prints both on one
 * line, prefixed with the type name.
 */
using System;
namespace PelraRio.LocalStorage.Repository
{
    public class MediaDescriptor
    {
        public Guid OwnerId { get; }
        public string Filename { get; }

        public MediaDescriptor(Guid ownerId, string filename)
        {
            OwnerId = ownerId;
            Filename = filename;
        }

        public override string ToString()
        {
            return $"{nameof(MediaDescriptor)} | Owner: {OwnerId}, Filename: {Filename}";
        }
    }
}
