/*
 * Declares a slideshow of textures with captions, a settable current index, a read-only count,
 * next and previous steps, and a slide-change callback.
 */
using UnityEngine;

public delegate void syvelinGui3dEveSlideshowProEvent(syvelinIGui3dEveSlideshowProController sender);

public interface syvelinIGui3dEveSlideshowProController : syvelinIGui3dBaseController
{
    int count { get; }
    int current { get; set; }

    syvelinGui3dEveSlideshowProEvent onSlideChange { get; set; }

    void AddSlide(Texture texture, string caption);
    void ClearSlides();
    void Next();
    void Previous();
}
