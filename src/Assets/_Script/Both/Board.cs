/*
 * Runs the board's rainbow clears, a three-wide cross clear, swap blocking by bars, hint
 * animations and a delayed hint check that can regenerate the board. Both rainbow coroutines
 * follow one order. They set inRainbowDestroy and collect same-color targets into the shared
 * changeItemsList. They fly a trail particle to each target at timed intervals, keeping hit
 * effects in dictEffectItem. After rainbowDestroyDelay they destroy the targets, the swap item and
 * the rainbow. They then wait rainbowDestroyDelay2, call FindMatches and clear the flag. Hint work
 * goes through hintItems and playingHintAnim, and the hintCall counter lets only one CheckHint run
 * at a time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;



public partial class Board : MonoBehaviour
{
	/// <summary>
	/// Rainbow activation with no swap partner: it picks a random cookie on the board to supply the
	/// target color, and falls back to the rainbow itself when no cookie exists.
	/// </summary>
	IEnumerator RainbowWithNothingCoroutine(Item rainbow)
	{
		// The flag is set before the first yield, so a second start on the same rainbow, even in
		// the same frame, exits here.
		if (rainbow.rainbowDestroying)
            yield break;
        rainbow.rainbowDestroying = true;
        // Stays true until one of the two exit paths resets it at the very end.
        inRainbowDestroy = true;
        // Maps each target item to its hit effect so the destroy phase can stop and detach that
        // effect.
        dictEffectItem.Clear();

        // Sorting order 99 and the UI layer keep the rising rainbow drawn above the board's other
        // sprites.
        rainbow.goSprite.GetComponent<SpriteRenderer>().sortingOrder = 99;

        // 升空
        float yOffset = rainbow.transform.position.y + 0.5f;
        // The tween is not awaited, so the position stored below is the rainbow's starting
        // position, not the lifted one.
        rainbow.transform.DOMoveY(yOffset, rainbowMoveUpTime).SetEase(Ease.OutSine);
        rainbow.transform.GetChild(0).gameObject.layer = LayerMask.NameToLayer("UI");
        rainbow.goSprite.layer = LayerMask.NameToLayer("UI");

        //store rainbow's pos
        Vector3 rainbowPosition = rainbow.transform.position;

        //fashe
        GameObject effectFashe = ParticleManager.Instance.SpawnParticle("Effects/Common/effect_same_fashe", Vector3.zero, rainbow.goSprite.transform);


        bool footclothSpread = false;
        List<Node> swapableItems = new List<Node>();
        // Candidates are non-null nodes that can store an item and currently hold a cookie; one is
        // chosen uniformly at random.
        swapableItems = nodes.FindAll(a => a != null && a.CanStoreItem() && a.item != null && a.item.IsCookie());
        Item swapItem = swapableItems.Count > 0 ? swapableItems[Random.Range(0, swapableItems.Count)].item : rainbow;

        int color = swapItem.color;
        
        // Footcloth spreads to each target's node on hit if either the swap item's node or the
        // rainbow's node has footcloth.
        if (swapItem.node.footcloth != null || rainbow.node.footcloth != null)
        {
        	footclothSpread = true;
        }
        // Target rules depend on the swap item's kind. Cookie, breaker, rainbow breaker or egg
        // takes same-color cookies, breakers, timebombs and eggs. Coconut takes only same-color
        // coconuts. Timebomb takes the same as the first case minus eggs. Any other kind adds
        // nothing and goes to the empty path.
        if (swapItem.IsCookie() || swapItem.IsBreaker() || swapItem.IsRainbowBreaker() || swapItem.IsEgg())
        {
        	foreach (Node n in nodes)
            {
                if (n != null && n.item != null && !n.item.destroying && n.item.color == color)
                {
                    if (n.item.IsCookie() || n.item.IsBreaker() || n.item.IsTimebomb() || n.item.IsEgg())
                    {
                    	// Marks each target as claimed by this rainbow; items already destroying
                    	// are skipped by the check above.
                    	n.item.destroyingRainbow = true;
	                    changeItemsList.Add(n.item);
                    }
                }
            }
        }
        else if (swapItem.IsCoconut())
        {
        	foreach (Node n in nodes)
            {
                if (n != null && n.item != null && !n.item.destroying && n.item.IsCoconut() && n.item.color == color)
                {
                	n.item.destroyingRainbow = true;
                    changeItemsList.Add(n.item);
                }
            }
        }
        else if (swapItem.IsTimebomb())
        {
        	foreach (Node n in nodes)
            {
                if (n != null && n.item != null && !n.item.destroying && n.item.color == color)
                {
                    if (n.item.IsCookie() || n.item.IsBreaker() || n.item.IsTimebomb())
                    {
                    	n.item.destroyingRainbow = true;
	                    changeItemsList.Add(n.item);
                    }
                }
            }
        }

        // With no targets there is no fly animation: the rainbow and swap item are destroyed at
        // once and matching resumes.
        if (Util.IsNullOrEmpty(changeItemsList))
        {
	        if (rainbow != null)
	        {
                Destroy(effectFashe);

                GameObject effectFlyend = ParticleManager.Instance.SpawnParticle("Effects/Common/effect_same_fly_end", rainbow.transform.position);
                effectFlyend.transform.position = rainbow.transform.position;
                rainbow.Destroy(true, true);
                rainbowPosition = rainbow.transform.position;
	        }
			AudioManager.Instance.PlaySound("Sound/sound_tool_same_blast_2");
	        ParticleManager.Instance.SpawnParticle("Effects/Common/effect_rainbow_blast", rainbowPosition);
	        if (swapItem != null)
	        {
	        	swapItem.Destroy(false, true);
	        }

	        FindMatches();
	        inRainbowDestroy = false;
	        yield break;
        }
        // A separate copy is consumed by the launch loop so changeItemsList stays whole for the
        // destroy phase.
        List <Item> changeTypeList = new List<Item>();
		List<Transform> flyTrailItems = new List<Transform>();
        for (int i = 0; i < changeItemsList.Count; i ++)
        {
        	changeTypeList.Add(changeItemsList[i]);
        }

        int counter = 0;
        float timer = 0;
        float flySpeed = 25f;
        float timeInterval = 0.08f;
        // Each pass adds the frame time and launches one random target once timer exceeds 0.08 s.
        // At 60 fps the fifth pass reaches about 0.083 s and triggers a launch. The extra yield
        // after a launch is not counted, because timer is reset to 0.
        while (changeTypeList.Count > 0)
        {
        	timer += Time.deltaTime;
        	if (timer > timeInterval)
        	{
        		timer = 0;

	        	Item item = changeTypeList[Random.Range(0, changeTypeList.Count)];
        		changeTypeList.Remove(item);
			    if (item != null) 
			    {
			        Node n = item.node;
			        GameObject hitEffect = null;

			        // A null placeholder is stored at launch so the destroy phase finds the key
			        // even if this trail has not arrived yet.
			        if (dictEffectItem.ContainsKey(item))
			        {
			            dictEffectItem.Remove(item);
			        }
			        dictEffectItem.Add(item, hitEffect);

			        if (rainbow != null)
			        {
			            // The trail starts from the rainbow's current position, which may be
			            // partway up its lift.
			            rainbowPosition = rainbow.transform.position;
			        }

			        GameObject flyTrail =
			            ParticleManager.Instance.SpawnParticle("Effects/Common/effect_same_fly1", rainbowPosition);
			        // The fly sound plays on every second launch: the 1st, 3rd, 5th and so on.
			        if (flyTrailItems.Count % 2 == 0)
			        {
            			AudioManager.Instance.PlaySound("Sound/sound_rainbow_fly");
			        }
			        flyTrailItems.Add(flyTrail.transform);
			        float moveDis = Vector3.Distance(flyTrail.transform.position, item.transform.position);
			        // Constant speed: a target 5 units away is reached in 5 / 25 = 0.2 s.
			        float moveTime = moveDis / flySpeed;

			        Vector3 dir = item.transform.position - flyTrail.transform.position;
			        dir = dir.normalized;
			        flyTrail.transform.DOMove(item.transform.position, moveTime).SetEase(Ease.Linear).OnComplete(() =>
			        {

			            hitEffect =
			                ParticleManager.Instance.SpawnParticle("Effects/Common/effect_same_shouji_normal",
			                    item.transform.position);
			            hitEffect.transform.position = item.transform.position;
			            hitEffect.transform.SetParent(item.transform);
			            // Replaces the null placeholder with the real effect once the trail
			            // arrives.
			            dictEffectItem[item] = hitEffect;
			            // The trail object is removed 2 s after arrival, so its particles can fade
			            // out first.
			            Destroy(flyTrail, 2.0f);

			            if (n != null && footclothSpread)
			            {
			            	n.FootclothSpread();
			            }

			        });
			    }
			    yield return null;
			}
				
			yield return null;
	        counter ++;

        }

        // Trails still in flight may land during this wait; their hit effects are only picked up
        // if they arrive before the loop below reaches their item.
        yield return Yielders.GetWaitForSeconds(rainbowDestroyDelay);
        // Targets are destroyed in random order. Each hit effect's particle systems stop looping
        // so they finish their current cycle. The effect is reparented to the board so it is not
        // destroyed along with the item.
        while (changeItemsList.Count > 0)
        {
        	Item item = changeItemsList[Random.Range(0, changeItemsList.Count)];


        	GameObject hitEffect = null;
        	if (dictEffectItem.ContainsKey(item))
        	{
        		dictEffectItem.TryGetValue(item, out hitEffect);
        	}
        	if (hitEffect != null)
        	{
		        ParticleSystem[] hitParticles = hitEffect.GetComponentsInChildren<ParticleSystem>();
		        foreach (ParticleSystem hitParticle in hitParticles)
		        {
		            ParticleSystem.MainModule hitMain = hitParticle.main;
		            hitMain.loop = false;
		        }
        	}
        	if (hitEffect != null)
        	{
        		hitEffect.transform.SetParent(transform);
        	}

        	if (dictEffectItem.ContainsKey(item))
        	{
        		dictEffectItem.Remove(item);
        	}


        	// Removing the item from the list after destroying it is what ends this loop.
        	item.Destroy(item, true);
        	changeItemsList.Remove(item);
        }

        if (swapItem != null)
        {
        	swapItem.Destroy(false, true);
        }

        if (rainbow != null)
        {
            Destroy (effectFashe);

            GameObject effectFlyend2 = ParticleManager.Instance.SpawnParticle("Effects/Common/effect_same_fly_end", rainbow.transform.position);
            effectFlyend2.transform.position = rainbow.transform.position;
            rainbow.Destroy(true, true);
            rainbowPosition = rainbow.transform.position;
        }
		AudioManager.Instance.PlaySound("Sound/sound_tool_same_blast_2");
        ParticleManager.Instance.SpawnParticle("Effects/Common/effect_rainbow_blast", rainbowPosition);

        // The final wait gives the blast time to play before matching resumes.
        yield return Yielders.GetWaitForSeconds(rainbowDestroyDelay2);
        FindMatches();

        inRainbowDestroy = false;
	}

    /// <summary>
    /// Checks the flag before starting the coroutine so an active rainbow does not spawn a second
    /// coroutine; the coroutine repeats the check.
    /// </summary>
    public void RainbowDestroy (Item rainbow, int color, Item swapItem=null)
    {
        if (rainbow.rainbowDestroying)
        	return;

        StartCoroutine(RainbowDestroyCoroutine (rainbow, color, swapItem));
    }

    

    /// <summary>
    /// Same flow as the no-partner version, but the color is given by the caller. A null swapItem
    /// uses the cookie/breaker target rules.
    /// </summary>
    IEnumerator RainbowDestroyCoroutine(Item rainbow, int color, Item swapItem = null)
    {
        if (rainbow.rainbowDestroying)
        	yield break;
        rainbow.rainbowDestroying = true;
        inRainbowDestroy = true;
        dictEffectItem.Clear();

        rainbow.goSprite.GetComponent<SpriteRenderer>().sortingOrder = 99;

        // 升空
        float yOffset = rainbow.transform.position.y + 0.5f;
        rainbow.transform.DOMoveY(yOffset, rainbowMoveUpTime).SetEase(Ease.OutSine);
        rainbow.transform.GetChild(0).gameObject.layer = LayerMask.NameToLayer("UI");
        rainbow.goSprite.layer = LayerMask.NameToLayer("UI");

        //store rainbow's pos
        Vector3 rainbowPosition = rainbow.transform.position;

        //fashe
        GameObject effectFashe = ParticleManager.Instance.SpawnParticle("Effects/Common/effect_same_fashe", Vector3.zero, rainbow.goSprite.transform);


        bool footclothSpread = false;
        // swapItem is null-checked here because this path allows calls without a partner.
        if ((swapItem != null && swapItem.node.footcloth != null) || rainbow.node.footcloth != null)
        {
        	footclothSpread = true;
        }
        // Same per-kind target rules as the no-partner version, with null treated like a cookie.
        if (swapItem == null || swapItem.IsCookie() || swapItem.IsBreaker() || swapItem.IsRainbowBreaker() || swapItem.IsEgg())
        {
        	foreach (Node n in nodes)
            {
                if (n != null && n.item != null && !n.item.destroying && n.item.color == color)
                {
                    if(n.item.IsCookie() || n.item.IsBreaker() || n.item.IsTimebomb() || n.item.IsEgg())
                    {
                    	n.item.destroyingRainbow = true;
	                    changeItemsList.Add(n.item);
                    }
                }
            }
        }
        else if (swapItem.IsCoconut())
        {
        	foreach (Node n in nodes)
            {
                if (n != null && n.item != null && !n.item.destroying && n.item.IsCoconut() && n.item.color == color)
                {
                	n.item.destroyingRainbow = true;
                    changeItemsList.Add(n.item);
                }
            }
        }
        else if (swapItem.IsTimebomb())
        {
        	foreach (Node n in nodes)
            {
                if (n != null && n.item != null && !n.item.destroying && n.item.color == color)
                {
                    if(n.item.IsCookie() || n.item.IsBreaker() || n.item.IsTimebomb())
                    {
                    	n.item.destroyingRainbow = true;
	                    changeItemsList.Add(n.item);
                    }
                }
            }
        }
        GameObject effectFlyend = null;
        // The empty path destroys the fashe effect and spawns the fly-end effect before the
        // rainbow itself is destroyed.
        if (Util.IsNullOrEmpty(changeItemsList))
        {
            Destroy(effectFashe);
			effectFlyend  = ParticleManager.Instance.SpawnParticle("Effects/Common/effect_same_fly_end", rainbow.transform.position);
			effectFlyend.transform.position = rainbow.transform.position;

            if (rainbow != null)
            {
                rainbow.Destroy(true, true);
                rainbowPosition = rainbow.transform.position;
            }

            AudioManager.Instance.PlaySound("Sound/sound_tool_same_blast_2");
            ParticleManager.Instance.SpawnParticle("Effects/Common/effect_rainbow_blast", rainbowPosition);
			


	        if (swapItem != null)
	        {
	        	swapItem.Destroy(false, true);
	        }

	        FindMatches();
	        inRainbowDestroy = false;
	        yield break;
        }
        List <Item> changeTypeList = new List<Item>();
        List<Transform> flyTrailItems = new List<Transform>();
        for (int i = 0; i < changeItemsList.Count; i ++)
        {
        	changeTypeList.Add(changeItemsList[i]);
        }

        int counter = 0;
        float timer = 0;
        float flySpeed = 25f;
        float timeInterval = 0.08f;
        // Same timed launch loop as the no-partner version: one random target about every 0.08 s
        // plus the yields in between.
        while (changeTypeList.Count > 0)
        {
        	timer += Time.deltaTime;
        	if (timer > timeInterval)
        	{
        		timer = 0;

	        	Item item = changeTypeList[Random.Range(0, changeTypeList.Count)];
        		changeTypeList.Remove(item);
			    if (item != null) 
			    {
			        Node n = item.node;
			        {
			            GameObject flyTrail =
			                ParticleManager.Instance.SpawnParticle("Effects/Common/effect_same_fly1", rainbow.transform.position);
			            if (flyTrailItems.Count % 2 == 0)
			            {
                			AudioManager.Instance.PlaySound("Sound/sound_rainbow_fly");
			            }
			            flyTrailItems.Add(flyTrail.transform);
			            float moveDis = Vector3.Distance(flyTrail.transform.position, item.transform.position);
			            float moveTime = moveDis / flySpeed;

			            Vector3 dir = item.transform.position - flyTrail.transform.position;
			            dir = dir.normalized;
			            flyTrail.transform.DOMove(item.transform.position, moveTime).SetEase(Ease.Linear).OnComplete(() =>
			            {

			                GameObject hitEffect =
			                    ParticleManager.Instance.SpawnParticle("Effects/Common/effect_same_shouji_normal",
			                        item.transform.position);
			                // Here an item enters dictEffectItem only when its trail arrives, so
			                // the destroy phase's ContainsKey check covers targets whose trail has
			                // not landed.
			                dictEffectItem.Add(item, hitEffect);
			                hitEffect.transform.position = item.transform.position;
			                hitEffect.transform.SetParent(item.transform);
			                Destroy(flyTrail, 2.0f);

			                if (n != null && footclothSpread)
			                {
			                	n.FootclothSpread();
			                }

			            });

			        }
			    }
			    yield return null;
			}


	        yield return null;
	        counter ++;

        }


        // Trails that land during this wait still register their hit effects for the loop below.
        yield return Yielders.GetWaitForSeconds(rainbowDestroyDelay);
        // Stops looping on each target's hit effect, then destroys the item; the effect stays
        // parented to the item.
        while (changeItemsList.Count > 0)
        {
        	Item item = changeItemsList[Random.Range(0, changeItemsList.Count)];

        	GameObject hitEffect = null;
        	if (dictEffectItem.ContainsKey(item))
        	{
        		dictEffectItem.TryGetValue(item, out hitEffect);
        	}
        	if (hitEffect != null)
        	{
		        ParticleSystem[] hitParticles = hitEffect.GetComponentsInChildren<ParticleSystem>();
		        foreach (ParticleSystem hitParticle in hitParticles)
		        {
		            ParticleSystem.MainModule hitMain = hitParticle.main;
		            hitMain.loop = false;
		        }
        	}


			changeItemsList.Remove(item);
			item.Destroy(item, true);
        }

        if (swapItem != null)
        {
        	swapItem.Destroy(false, true);
        }

        Destroy (effectFashe);
		// The fly-end effect is spawned at the rainbow's current, lifted position before the
		// rainbow is destroyed.
		effectFlyend = ParticleManager.Instance.SpawnParticle("Effects/Common/effect_same_fly_end", rainbow.transform.position);
		effectFlyend.transform.position = rainbow.transform.position;
		if (rainbow != null)
        {
            rainbow.Destroy(true, true);
            rainbowPosition = rainbow.transform.position;
        }

        AudioManager.Instance.PlaySound("Sound/sound_tool_same_blast_2");
        ParticleManager.Instance.SpawnParticle("Effects/Common/effect_rainbow_blast", rainbowPosition);


        yield return Yielders.GetWaitForSeconds(rainbowDestroyDelay2);
        FindMatches();

        inRainbowDestroy = false;
    }
	

	/// <summary>
	/// Returns false only when a bar lies on the shared edge between the two items' nodes. Equal i
	/// means a horizontal pair compared by j. Otherwise the pair is vertical, and the smaller i is
	/// the upper node. Example: nodes (2,3) and (2,4) are blocked by (2,3).rightBar or
	/// (2,4).leftBar. Adjacency itself is not checked, and both items must have nodes.
	/// </summary>
	public bool CanSwap(Item item1, Item item2) 
	{
		Node node1 = item1.node;
		Node node2 = item2.node;

		if (node1.i == node2.i) 
		{
			if (node1.j < node2.j) 
			{
				if (node1.rightBar || node2.leftBar) 
				{
					return false;
				}
			}
			else
			{
				if (node1.leftBar || node2.rightBar) 
				{
					return false;
				}
			}

		} 
		else 
		{
			if (node1.i < node2.i) 
			{
				if (node1.bottomBar || node2.topBar) 
				{
					return false;
				}
			} 
			else 
			{
				if (node1.topBar || node2.bottomBar) 
				{
					return false;
				}
			}
		}

		return true;
	}

	/// <summary>
	/// Scans nodes in list order, skipping null nodes and empty ones, and returns a new list, which
	/// is empty when nothing matches.
	/// </summary>
	public List<Item> GetItems(ItemType t)
	{
		List<Item> items = new List<Item> ();

		for (int i = 0; i < nodes.Count; i++) 
		{
			Node node = nodes[i];
			if (node == null || node.item == null || node.item.type != t) 
			{
				continue;
			}
			items.Add (node.item);
		}

		return items;
	}

	/// <summary>
	/// Works in two phases. While playingHintAnim is false, a call clears hintItems and tries the
	/// rainbow, col/row bomb and color hint searches in that order. The first success sets the
	/// flag, and nothing is animated on that call. Later calls replay the shake on every stored
	/// hint item.
	/// </summary>
	public void PlayHintAnim()
	{
		if (playingHintAnim) 
		{
			if (hintItems == null || hintItems.Count <= 0) 
			{
				return;
			}
			for (int i = 0; i < hintItems.Count; i ++)
			{
				Animator anim = null;
				// Items without an Animator get one with the col0 controller loaded from
				// Resources, which is also stored in m_Animator.
				if (hintItems [i].GetComponent<Animator> () == null) 
				{
					anim = hintItems [i].gameObject.AddComponent<Animator> ();
					anim.runtimeAnimatorController = 
						Resources.Load("Animations/col0", typeof(RuntimeAnimatorController)) as RuntimeAnimatorController;
					hintItems[i].m_Animator = anim;
				}
				// Fetched again so a newly added Animator and an existing one are handled the same
				// way.
				if (hintItems[i].GetComponent<Animator>() != null)
				{
					anim = hintItems[i].GetComponent<Animator>();
				}
				if (anim == null) 
				{
					continue;
				}
				anim.StopPlayback ();
				// A zero-length crossfade jumps straight to the HintShake state.
				anim.CrossFade ("HintShake", 0);
			}
		} 
		else 
		{
			hintItems.Clear ();
			if (GetHintByRainbow ())
			{
				playingHintAnim = true;
			} 
			else if (GetHintByColRowBomb ()) 
			{
				playingHintAnim = true;
			} 
			else if (GetHintByColor ()) 
			{
				playingHintAnim = true;
			}
		}
	}

	/// <summary>
	/// Stops playback on each hint item's Animator, skipping null entries. hintItems and
	/// playingHintAnim are left unchanged.
	/// </summary>
	public void StopHintAnim()
	{
		if (hintItems != null && hintItems.Count > 0) 
		{
			for (int i = 0; i < hintItems.Count; i ++)
			{
				if (hintItems [i] == null) 
				{
					continue;
				}
				Animator anim = null;

				if (hintItems [i].GetComponent<Animator> () != null) 
				{
					anim = hintItems [i].GetComponent<Animator> ();
				}
				if (anim == null) 
				{
					continue;
				}
				anim.StopPlayback ();
			}
		}
	}

	public void Hint()
	{
		StartCoroutine (CheckHint ());
	}

	/// <summary>
	/// hintCall counts running checks. A second concurrent call sees a count above 1, undoes its
	/// increment and exits, and every other exit path also decrements once.
	/// </summary>
	IEnumerator CheckHint()
	{
		hintCall ++;
		if (hintCall > 1)
		{
			hintCall--;
			yield break;
		}

		// Waits hintDelay, then keeps waiting in hintDelay steps while swaps are locked, then
		// waits in 1 s steps while the board is regenerating.
		yield return Yielders.GetWaitForSeconds (hintDelay);
		while (swapLock) 
		{
			yield return Yielders.GetWaitForSeconds(hintDelay);
		}

		// 等上个界面Find Match完
		yield return Yielders.GetWaitForSeconds(0.2f);

		while (state == GameState.NoMatchesRegenerate) 
		{
			yield return Yielders.GetWaitForSeconds(1);
		}

		// If any hint search succeeds nothing more is done. Otherwise the board is regenerated
		// only when no move was found.
		if (GetHintByRainbow () || GetHintByColRowBomb () || GetHintByColor ()) 
		{
		} 
		else 
		{
			// Acts as an if: the body always exits, so regeneration needs the Ready state.
			while (state != GameState.Ready)
				{ hintCall--; yield break; }

			// Regeneration is skipped while any node holds an item that is still dropping or being
			// destroyed.
			if(nodes.Find(a => a != null && a.item != null && (a.item.dropping || a.item.destroying)))
			{
                Debug.Log("Can't Regenerate Because There some item dropping");
				hintCall--; yield break;
			}

			StartCoroutine(NoMatchesRegenerateCoroutine ());
		}
		hintCall--;
	}

    public void BigCrossDestroy(Item item)
    {
        StartCoroutine(BigCrossDestroyCoroutine(item));
    }

    /// <summary>
    /// Clears three columns, j-1 to j+1, then 0.7 s later three rows, i-1 to i+1, around the item's
    /// node, then runs FindMatches. Example: an item at (4,5) clears columns 4, 5 and 6, then rows
    /// 3, 4 and 5. The node is captured first, so the row phase still uses the original position
    /// after the item is gone.
    /// </summary>
    IEnumerator BigCrossDestroyCoroutine(Item item)
    {
        Node node = item.node; 
        bool footclothSpread = false;
        // Footcloth on the origin node spreads to the node of every cleared item in both phases.
        if (node != null && node.footcloth)
        {
            footclothSpread = true;
        }
        List<Item> columnItems = new List<Item>();
        columnItems.AddRange(ColumnItems(item.node.j - 1));
        columnItems.AddRange(ColumnItems(item.node.j));
        columnItems.AddRange(ColumnItems(item.node.j + 1));
        // Column effects are spawned on the three nodes of the origin row; nodes off the board
        // come back null from GetNode and are skipped.
        for (int i = -1; i < 2; i++)
        {
            Node tmp = GetNode(node.i, node.j + i);
            if (tmp != null)
            {
                ParticleManager.Instance.SpawnParticle("Effects/Common/effect_shuxiao_jianhua1", tmp.WorldPosition(), null, -2);
            }
        }
        foreach (Item i in columnItems)
        {
            if (i != null && i.node != null && footclothSpread)
            {
                i.node.FootclothSpread();
            }
            if (i != null)
            {
                i.Destroy(false, true);
            }
        }
        AudioManager.Instance.PlaySound("Sound/sound_tool_bomb_line");

        yield return Yielders.GetWaitForSeconds(0.7f);

        List<Item> rowItems = new List<Item>();
        rowItems.AddRange(RowItems(node.i - 1));
        rowItems.AddRange(RowItems(node.i));
        rowItems.AddRange(RowItems(node.i +1));
        // Row effects are spawned on the three nodes of the origin column.
        for (int i = -1; i < 2; i++)
        {
            Node tmp = GetNode(node.i + i, node.j);
            if (tmp != null)
            {
                ParticleManager.Instance.SpawnParticle("Effects/Common/effect_hengxiao_jianhua1", tmp.WorldPosition(), null, -2);
            }
        }
        foreach (Item i in rowItems)
        {
            if (i != null && i.node != null && footclothSpread)
            {
                i.node.FootclothSpread();
            }
            if (i != null)
            {
                i.Destroy(false, true);
            }
        }
        AudioManager.Instance.PlaySound("Sound/sound_tool_bomb_line");

        FindMatches();
    }

    /// <summary>
    /// Adds the node's item to hintItems when it has the given color and is matchable. With
    /// needMove it must also be movable. Null nodes and empty nodes are ignored, and there is no
    /// check for an item already in the list.
    /// </summary>
    private void CheckHintNode(Node node, int color, bool needMove = false)
    {
        if (node != null && node.item != null && node.item.color == color)
        {
            if (needMove)
            {
                if (node.item.Movable() && node.item.Matchable())
                {
                    hintItems.Add(node.item);
                }
            }
            else
            {
                if (node.item.Matchable())
                {
                    hintItems.Add(node.item);
                }
            }
            
        }
    }
}
