// Stand-in for the PowerPoint interop (Microsoft.Office.Interop.PowerPoint). PowerPoint is the
// add-in's host program and is not to be had here, so this keeps presentations, their windows and
// their slides in memory: opening a file, adding slides and inserting the slides of a file change
// what Slides holds, and mark the presentation unsaved.
// A slide file is not parsed. A .pptx (or .ppsx/.potx) is a zip: the slides of a file are counted
// as its ppt/slides/slideN.xml entries. A file that is not such a zip (an old binary .ppt, say)
// cannot be read by the stand-in, and opening or inserting it throws.
// Save() writes the presentation's slides back to its file, as that many ppt/slides/slideN.xml entries
// (what a slide holds is not kept; the file's other entries stay), and marks it saved.
// A picture's native size is read with System.Drawing, at the picture's own resolution (72 points
// an inch), as PowerPoint does when no size is given.
// Opening a presentation with a window makes that window active and raises WindowActivate; each
// window has its own HWND number.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    public enum PpSlideLayout
    {
        ppLayoutBlank = 12
    }

    public delegate void EApplication_WindowActivateEventHandler(Presentation Pres, DocumentWindow Wn);

    /// <summary>
    /// The host application; it is also the service provider through which the host hands an
    /// add-in its Application.
    /// </summary>
    public class Application : IServiceProvider
    {
        private DocumentWindow _activeWindow;

        public Application()
        {
            Presentations = new Presentations(this);
        }

        public Presentations Presentations { get; }

        /// <summary>Null while no presentation window is open.</summary>
        public DocumentWindow ActiveWindow
        {
            get => _activeWindow;
            internal set
            {
                _activeWindow = value;
                WindowActivate?.Invoke(value.Presentation, value);
            }
        }

        /// <summary>Raised when a presentation window becomes the active window.</summary>
        public event EApplication_WindowActivateEventHandler WindowActivate;

        object IServiceProvider.GetService(Type serviceType) => serviceType == typeof(Application) ? this : null;

        public Presentation ActivePresentation => ActiveWindow?.Presentation;
    }

    public class Presentations
    {
        private readonly Application _application;
        private readonly List<Presentation> _presentations = new List<Presentation>();

        internal Presentations(Application application)
        {
            _application = application;
        }

        public Presentation Open(string FileName, MsoTriState ReadOnly = MsoTriState.msoFalse, MsoTriState Untitled = MsoTriState.msoFalse, MsoTriState WithWindow = MsoTriState.msoTrue)
        {
            var fullName = Path.GetFullPath(FileName);
            var presentation = new Presentation(_application, fullName);
            presentation.Slides.AddFromFile(fullName, 0, 1, -1);
            presentation.Saved = MsoTriState.msoTrue;
            _presentations.Add(presentation);
            if (WithWindow == MsoTriState.msoTrue)
            {
                _application.ActiveWindow = new DocumentWindow(presentation);
            }
            return presentation;
        }
    }

    public class Presentation
    {
        internal Presentation(Application application, string fullName)
        {
            Application = application;
            FullName = fullName;
            Slides = new Slides(this);
        }

        public Application Application { get; }

        public string FullName { get; }

        public string Name => Path.GetFileName(FullName);

        public MsoTriState Saved { get; set; }

        public Slides Slides { get; }

        public PageSetup PageSetup { get; } = new PageSetup();

        internal DocumentWindow Window { get; set; }

        public void Save()
        {
            using (var zip = new ZipArchive(File.Open(FullName, FileMode.Open), ZipArchiveMode.Update))
            {
                foreach (var entry in zip.Entries.Where(e => Slides.SlideEntry.IsMatch(e.FullName)).ToList())
                {
                    entry.Delete();
                }
                for (var i = 1; i <= Slides.Count; i++)
                {
                    using (var writer = new StreamWriter(zip.CreateEntry($"ppt/slides/slide{i}.xml").Open()))
                    {
                        writer.Write("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>");
                    }
                }
            }
            Saved = MsoTriState.msoTrue;
        }
    }

    public class PageSetup
    {
        /// <summary>Height of the slides, in points: 7.5 inches, the height PowerPoint gives a new deck.</summary>
        public float SlideHeight { get; set; } = 540;
    }

    public class DocumentWindow
    {
        private static int _lastHwnd = 0x10000;

        internal DocumentWindow(Presentation presentation)
        {
            HWND = System.Threading.Interlocked.Increment(ref _lastHwnd);
            Presentation = presentation;
            presentation.Window = this;
            View = new View { Slide = presentation.Slides.Count > 0 ? presentation.Slides[1] : null };
        }

        public Presentation Presentation { get; }

        public View View { get; }

        /// <summary>The window's handle; each window gets its own number.</summary>
        public int HWND { get; }
    }

    public class View
    {
        /// <summary>The slide shown, as a Slide; null when the presentation has none.</summary>
        public object Slide { get; internal set; }
    }

    public class Slides
    {
        internal static readonly Regex SlideEntry = new Regex(@"^ppt/slides/slide\d+\.xml$", RegexOptions.IgnoreCase);

        private readonly Presentation _presentation;
        private readonly List<Slide> _slides = new List<Slide>();

        internal Slides(Presentation presentation)
        {
            _presentation = presentation;
        }

        public int Count => _slides.Count;

        public Slide this[int index] => _slides[index - 1];

        /// <summary>Adds a slide so that it becomes slide number Index.</summary>
        public Slide Add(int Index, PpSlideLayout Layout)
        {
            var slide = new Slide(_presentation);
            _slides.Insert(Index - 1, slide);
            _presentation.Saved = MsoTriState.msoFalse;
            return slide;
        }

        /// <summary>
        /// Inserts slides SlideStart..SlideEnd of the file (SlideEnd -1: to its last slide) after
        /// slide number Index, and returns how many were inserted.
        /// </summary>
        public int InsertFromFile(string FileName, int Index, int SlideStart = 1, int SlideEnd = -1)
        {
            var inserted = AddFromFile(FileName, Index, SlideStart, SlideEnd);
            _presentation.Saved = MsoTriState.msoFalse;
            return inserted;
        }

        internal int AddFromFile(string fileName, int index, int slideStart, int slideEnd)
        {
            int fileSlides;
            using (var zip = new ZipArchive(File.OpenRead(fileName), ZipArchiveMode.Read))
            {
                fileSlides = zip.Entries.Count(e => SlideEntry.IsMatch(e.FullName));
            }
            if (slideEnd == -1) slideEnd = fileSlides;
            if (slideStart < 1 || slideEnd > fileSlides || slideStart > slideEnd)
            {
                throw new ArgumentOutOfRangeException(nameof(slideStart), $"{fileName} has {fileSlides} slides; slides {slideStart} to {slideEnd} asked.");
            }
            var slides = Enumerable.Range(slideStart, slideEnd - slideStart + 1).Select(_ => new Slide(_presentation)).ToList();
            _slides.InsertRange(index, slides);
            return slides.Count;
        }

        internal int IndexOf(Slide slide) => _slides.IndexOf(slide) + 1;
    }

    public class Slide
    {
        private readonly Presentation _presentation;

        internal Slide(Presentation presentation)
        {
            _presentation = presentation;
            Shapes = new Shapes(presentation);
        }

        public Application Application => _presentation.Application;

        public Shapes Shapes { get; }

        /// <summary>The slide's number in its presentation, counted from 1.</summary>
        public int SlideIndex => _presentation.Slides.IndexOf(this);

        /// <summary>Shows the slide in its presentation's window.</summary>
        public void Select()
        {
            if (_presentation.Window != null) _presentation.Window.View.Slide = this;
        }
    }

    public class Shapes
    {
        private readonly Presentation _presentation;
        private readonly List<Shape> _shapes = new List<Shape>();

        internal Shapes(Presentation presentation)
        {
            _presentation = presentation;
        }

        /// <summary>Places a picture; a Height of -1 takes the picture's own height.</summary>
        public Shape AddPicture(string FileName, MsoTriState LinkToFile, MsoTriState SaveWithDocument, float Left, float Top, float Width = -1, float Height = -1)
        {
            if (Height < 0)
            {
                using (var stream = File.OpenRead(FileName))
                using (var picture = System.Drawing.Image.FromStream(stream, false, false))
                {
                    Height = picture.Height * 72f / picture.VerticalResolution;
                }
            }
            var shape = new Shape(Height);
            _shapes.Add(shape);
            _presentation.Saved = MsoTriState.msoFalse;
            return shape;
        }
    }

    public class Shape
    {
        internal Shape(float height)
        {
            Height = height;
        }

        /// <summary>In points.</summary>
        public float Height { get; }
    }
}
