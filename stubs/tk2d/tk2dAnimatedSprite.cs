// Stand-in for 2D Toolkit's tk2dAnimatedSprite: the game only keeps a reference of this type, so it is a plain sprite.
public class tk2dAnimatedSprite : tk2dSprite
{
}
