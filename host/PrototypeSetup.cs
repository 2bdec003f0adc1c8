// The engine's part: the prototype kick scene's set-up ("Scene", started by name). The leg (noga) kicks
// the actor along the arrow's (strelka) tilt into a wall block; prizes hang along the wall's face.
using UnityEngine;

public static class PrototypeSetup
{
    public static void Build()
    {
        Kit.Camera();
        Kit.Common();

        GameObject go = Kit.Obj("Scene");
        go.AddComponent<AudioSource>();
        Scene scene = go.AddComponent<Scene>();
        scene.blockSound = Kit.Clip("block");
        scene.prizeSound = Kit.Clip("prize");
        scene.noga = Button("noga", 250, -460, 100, 60);
        scene.strelka = Button("strelka", 80, -460, 120, 30);
        scene.reload = Button("reload", 300, 460, 100, 60);
        scene.scoreTxt = Kit.Text("scoreTxt", null, -280, 460, "0");

        Kit.Box(Kit.Obj("ground", null, 0, -450), 768, 100);

        // The actor rests on the ground; its flip clip turns it round and ends with endRotationAnim.
        GameObject actor = Kit.Sprite("actor", null, -300, -370, 60, 60, "actor",
            Kit.Atlas("actor", "actor", "actor_90", "actor_180", "actor_270")).gameObject;
        actor.tag = "Actor";
        actor.AddComponent<ActorSprite>();
        actor.AddComponent<Rigidbody>();
        Kit.Box(actor, 60, 60);
        exSpriteAnimClip flip = new exSpriteAnimClip("rotation1", 0.5f).AddFrame(0, "actor_90")
            .AddFrame(0.125f, "actor_180").AddFrame(0.25f, "actor_270").AddFrame(0.375f, "actor")
            .AddEvent(0.5f, "endRotationAnim");
        Kit.Add<exSpriteAnimation>(actor, a => a.animations.Add(flip));

        // A wall 50 to the right of the actor: a steep kick hits it low and rises on past 50.
        GameObject wall = Kit.Sprite("block", null, -200, -250, 40, 300).gameObject;
        wall.tag = "Block";
        wall.AddComponent<BlockSprite>();
        Kit.Box(wall, 40, 300);

        Prize("prize1", -250, -310, 10);
        Prize("prize2", -250, -240, 20);
    }

    static ButtonSprite Button(string name, float x, float y, float w, float h)
    {
        ButtonSprite b = Kit.Sprite(name, null, x, y, w, h).gameObject.AddComponent<ButtonSprite>();
        b.registerInput = true;
        return b;
    }

    static void Prize(string name, float x, float y, int score)
    {
        GameObject go = Kit.Sprite(name, null, x, y, 40, 40, "prize", Kit.Atlas("prize", "prize")).gameObject;
        go.tag = "Prize";
        Kit.Add<PrizeSprite>(go, p => p.score = score);
        Kit.Box(go, 40, 40, true);
    }
}
