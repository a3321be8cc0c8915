/*
 * Holds the list of effects offered to the user, each paired with a display name and a thumbnail
 * loaded from an app resource. EffectItems fills itself with five preset effects when it is built.
 * The EffectItem constructors chain, so the name comes from the effect unless one is given.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Microsoft.Phone.Controls;
using PicFx.Effects;
using PicFx.Effects.CompositeEffects;
using System.Collections.ObjectModel;

namespace PicFx.ViewModels {
  public class EffectItems : ObservableCollection<EffectItem> {
    public EffectItems() {
      this.Add(new EffectItem(new BlackWhiteEffect(), "data/icons/BlackWhite.png"));
      this.Add(new EffectItem(new SepiaEffect(), "data/icons/Sepia.png"));
      this.Add(new EffectItem(new TiltShiftEffect { UpperFallOff = 0.2f, LowerFallOff=1.0f }, "data/icons/TiltShift.png"));
      // The three-argument constructor replaces the effect's own name, so this entry shows as
      // "Pola".
      this.Add(new EffectItem(new PolaroidEffect { Tinting = 0.8f }, "data/icons/PolaYellow.png", "Pola"));
      this.Add(new EffectItem(new InvertEffect(), "data/icons/BlackWhite.png"));
    }
  }

	public class EffectItem {
	  public IEffect Effect { get; private set; }
	  public string Name { get; private set; }
    public ImageSource Thumbnail { get; set; }

	  public EffectItem(IEffect effect) {
	    Effect = effect;
	    Name = effect.Name;
    }

    public EffectItem(IEffect effect, string thumbnailRelativeResourcePath) : this(effect) {
      // The thumbnail is loaded from the resource path when the item is built.
      Thumbnail = new WriteableBitmap(0, 0).FromResource(thumbnailRelativeResourcePath);
    }

    public EffectItem(IEffect effect, string thumbnailRelativeResourcePath, string name)
      : this(effect, thumbnailRelativeResourcePath) {
      Name = name;
    }
	}
}
