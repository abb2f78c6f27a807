/*
 * Steps the engine one frame at a time and checks that a two-sprite animation at 8 FPS keeps each
 * sprite on the renderer for eight frames before switching, then loops.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class WanimatorTests
{
    [Fact]
    public void ShowsEachSpriteInTurnAtTheAnimationsFps()
    {
        Engine.Reset();
        var sprites = new[] { new Sprite { name = "a" }, new Sprite { name = "b" } };
        var body = new GameObject("Body");
        var renderer = body.AddComponent<SpriteRenderer>();
        body.AddComponent<Wanimator>().Animation = new Wanimation { sprites = sprites, FPS = 8 };

        var shown = new System.Collections.Generic.List<string>();
        for (int f = 0; f < 40; f++)
        {
            // Advances one frame, then records the sprite now shown; 40 frames cover two and a
            // half cycles of 16.
            Engine.Run(1);
            shown.Add(renderer.sprite.name);
        }

        // 64 frames a second, 8 sprites a second: each sprite stays 8 frames, then the next, then over.
        Assert.Equal("aaaaaaaabbbbbbbbaaaaaaaabbbbbbbbaaaaaaaa", string.Concat(shown));
    }
}
