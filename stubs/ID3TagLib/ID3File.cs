// Stand-in for the ID3TagLib library (not served on NuGet here): only the members the kernel calls;
// the reading is handed to TagLibSharp (NuGet: TagLibSharp).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ID3TagLib
{
    /// <summary>Reads the ID3v1 and ID3v2 tags of an audio stream. The stream is left open: the caller owns it.</summary>
    public class ID3File
    {
        public ID3File(Stream stream)
        {
            if (stream == null) throw new ArgumentNullException("stream");

            long start = stream.CanSeek ? stream.Position : 0;
            try
            {
                // TagLib calls CloseStream(stream) as soon as it has read the file; the abstraction ignores it.
                // ReadStyle.None reads the tags alone, not the audio, so any audio format passes.
                using (var file = TagLib.File.Create(new CallerOwnedStream(stream), null, TagLib.ReadStyle.None))
                {
                    // TagLib adds empty ID3 tags to an MPEG file after reading it; only the tags found on disk count.
                    var onDisk = file.TagTypesOnDisk;

                    var v1 = file.GetTag(TagLib.TagTypes.Id3v1) as TagLib.Id3v1.Tag;
                    if (v1 != null && (onDisk & TagLib.TagTypes.Id3v1) != 0) ID3v1Tag = new ID3v1Tag(v1);

                    var v2 = file.GetTag(TagLib.TagTypes.Id3v2) as TagLib.Id3v2.Tag;
                    if (v2 != null && (onDisk & TagLib.TagTypes.Id3v2) != 0) ID3v2Tag = new ID3v2Tag(v2);
                }
            }
            finally
            {
                if (stream.CanSeek) stream.Position = start;
            }
        }

        /// <summary>Null when the file has no ID3v1 tag.</summary>
        public ID3v1Tag ID3v1Tag { get; private set; }

        /// <summary>Null when the file has no ID3v2 tag.</summary>
        public ID3v2Tag ID3v2Tag { get; private set; }

        private sealed class CallerOwnedStream : TagLib.File.IFileAbstraction
        {
            private readonly Stream stream;

            public CallerOwnedStream(Stream stream)
            {
                this.stream = stream;
                // TagLib picks the file type from the name's extension.
                var fs = stream as FileStream;
                Name = fs != null ? fs.Name : "stream.mp3";
            }

            public string Name { get; private set; }
            public Stream ReadStream { get { return stream; } }
            public Stream WriteStream { get { return stream; } }
            public void CloseStream(Stream s) { /* the caller owns the stream */ }
        }
    }

    public class ID3v1Tag
    {
        internal ID3v1Tag(TagLib.Id3v1.Tag tag)
        {
            Title = tag.Title ?? string.Empty;
            Artist = tag.JoinedPerformers ?? string.Empty;
            Album = tag.Album ?? string.Empty;
            Year = tag.Year == 0 ? string.Empty : tag.Year.ToString();
            Comment = tag.Comment ?? string.Empty;
            Genre = tag.JoinedGenres ?? string.Empty;
        }

        public string Title { get; private set; }
        public string Artist { get; private set; }
        public string Album { get; private set; }
        public string Year { get; private set; }
        public string Comment { get; private set; }
        /// <summary>The genre's name (ToString gives it).</summary>
        public string Genre { get; private set; }
    }

    public class ID3v2Tag
    {
        internal ID3v2Tag(TagLib.Id3v2.Tag tag)
        {
            Frames = new FrameCollection(tag);
        }

        public FrameCollection Frames { get; private set; }
    }

    /// <summary>The tag's frames by frame id ("TIT2", "COMM", ...); a missing frame gives null.</summary>
    public class FrameCollection
    {
        private readonly Dictionary<string, Frame> frames = new Dictionary<string, Frame>();

        internal FrameCollection(TagLib.Id3v2.Tag tag)
        {
            foreach (var group in tag.GetFrames().GroupBy(f => f.FrameId.ToString()))
            {
                // The first frame of an id is taken; among comments, the first without a description
                // (players keep e.g. "iTunNORM" data in described comments).
                TagLib.Id3v2.Frame f = group.OfType<TagLib.Id3v2.CommentsFrame>()
                    .FirstOrDefault(c => string.IsNullOrEmpty(c.Description)) ?? group.First();

                var text = f as TagLib.Id3v2.TextInformationFrame;
                var comm = f as TagLib.Id3v2.CommentsFrame;
                if (text != null && group.Key == "TCON") // numeric genres ("(17)" is read as "17") by name
                    frames[group.Key] = new MultiStringTextFrame(string.Join("/", text.Text.Select(g => TagLib.Genres.IndexToAudio(g) ?? g)));
                else if (text != null) frames[group.Key] = new MultiStringTextFrame(string.Join("/", text.Text));
                else if (comm != null) frames[group.Key] = new CommentAndLyricsFrame(comm.Text);
                else frames[group.Key] = new Frame();
            }

            // TagLib reads ID3v2.3 TYER (+TDAT/TIME) as the v2.4 TDRC timestamp; the caller asks for TYER.
            Frame tdrc;
            if (!frames.ContainsKey("TYER") && frames.TryGetValue("TDRC", out tdrc) && tdrc is MultiStringTextFrame)
                frames["TYER"] = new MultiStringTextFrame(((MultiStringTextFrame)tdrc).Text.Split('-')[0]);
        }

        public Frame this[string frameId]
        {
            get
            {
                Frame f;
                return frameId != null && frames.TryGetValue(frameId, out f) ? f : null;
            }
        }
    }

    /// <summary>Base of the frames an ID3v2 tag holds.</summary>
    public class Frame
    {
        internal Frame() { }
    }

    public class MultiStringTextFrame : Frame
    {
        internal MultiStringTextFrame(string text) { Text = text ?? string.Empty; }
        public string Text { get; private set; }
    }

    public class CommentAndLyricsFrame : Frame
    {
        internal CommentAndLyricsFrame(string text) { Text = text ?? string.Empty; }
        public string Text { get; private set; }
    }
}
