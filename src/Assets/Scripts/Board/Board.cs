/*
 * Looks for a move to suggest as a hint and leaves the items to highlight in the shared hintItems
 * list, and also starts match clearing. GetHintByColor walks the grid once per color, 1 to 6, and
 * tests fixed three-piece patterns and a neighbour-convergence pattern around each movable piece.
 * GetHintByRainbow and GetHintByColRowBomb walk the flat nodes list for a special piece that can
 * be used right away. Each hint method returns true as soon as hintItems holds a usable hint, so
 * callers read the list only after a true result. The shake callbacks toggle inShakeAnim, and
 * FindMatches raises swapLock before it starts the DestroyMatches coroutine.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

public partial class Board : MonoBehaviour {
    bool GetHintByColor() {
        // x runs up to LevelLoader's row value and y up to its column value, so these two bounds
        // decide which grid cells GetNode is asked for.
        int width = LevelLoader.Instance.row;
        int height = LevelLoader.Instance.column;

        Node pieceNode = null;
        Node oppositePieceNode = null;
        // The color loop is outermost, so a hint for a lower color number always wins over one for
        // a higher number, even if the higher one appears earlier on the grid.
        for (int i = 1; i <= 6; i++) {
            // Find same color pieces
            for (int y = 0; y < height; y++) {
                for (int x = 0; x < width; x++) {
                    pieceNode = GetNode(x, y);
                    if (pieceNode != null) {
                        // Only a piece that can itself be moved is tested as the piece to swap;
                        // empty and fixed cells are skipped without touching hintItems.
                        if (pieceNode.item == null || !pieceNode.item.Movable())
                            continue;
                        // Case 1 ----
                        CheckHintNode(GetNode(x+1, y), i, true);
                        CheckHintNode(GetNode(x, y - 1), i, false);
                        CheckHintNode(GetNode(x, y - 2), i, false);
                        // The && order matters: the bar and movableOil checks run only once three
                        // hint items were found, so the neighbour's item is read only then; a bar
                        // on the swap edge or oil on either piece rejects the case.
                        if (hintItems.Count == 3 && !GetNode(x + 1,y).topBar && pieceNode.item.movableOil == null && GetNode(x + 1,y).item.movableOil == null) return true;
                        // Clearing after every failed case stops leftover entries from one pattern
                        // adding up with the next one toward the count of three.
                        hintItems.Clear();
                        // Case 2
                        CheckHintNode(GetNode(x - 1, y), i, true);
                        CheckHintNode(GetNode(x, y - 1), i, false);
                        CheckHintNode(GetNode(x, y - 2), i, false);
                        if (hintItems.Count == 3 && !GetNode(x - 1,y).bottomBar && pieceNode.item.movableOil == null && GetNode(x - 1,y).item.movableOil == null) return true;
                        hintItems.Clear();
                        // Case 3
                        CheckHintNode(GetNode(x + 1, y), i, true);
                        CheckHintNode(GetNode(x, y + 1), i, false);
                        CheckHintNode(GetNode(x, y + 2), i, false);
                        if (hintItems.Count == 3 && !GetNode(x + 1,y).topBar && pieceNode.item.movableOil == null && GetNode(x + 1,y).item.movableOil == null) return true;
                        hintItems.Clear();
                        // Case 4
                        CheckHintNode(GetNode(x - 1, y), i, true);
                        CheckHintNode(GetNode(x, y + 1), i, false);
                        CheckHintNode(GetNode(x, y + 2), i, false);
                        if (hintItems.Count == 3 && !GetNode(x - 1,y).bottomBar && pieceNode.item.movableOil == null && GetNode(x - 1,y).item.movableOil == null) return true;
                        hintItems.Clear();
                        // Case 5
                        CheckHintNode(GetNode(x, y + 1), i, true);
                        CheckHintNode(GetNode(x - 1, y), i, false);
                        CheckHintNode(GetNode(x - 2, y), i, false);
                        if (hintItems.Count == 3 && !GetNode(x,y).rightBar && pieceNode.item.movableOil == null && GetNode(x,y + 1).item.movableOil == null) return true;
                        hintItems.Clear();
                        // Case 6
                        CheckHintNode(GetNode(x, y + 1), i, true);
                        CheckHintNode(GetNode(x + 1, y), i, false);
                        CheckHintNode(GetNode(x + 2, y), i, false);
                        if (hintItems.Count == 3 && !GetNode(x,y).rightBar && pieceNode.item.movableOil == null && GetNode(x,y + 1).item.movableOil == null) return true;
                        hintItems.Clear();
                        // Case 7
                        CheckHintNode(GetNode(x, y - 1), i, true);
                        CheckHintNode(GetNode(x - 1, y), i, false);
                        CheckHintNode(GetNode(x - 2, y), i, false);
                        if (hintItems.Count == 3 && !GetNode(x,y).leftBar && pieceNode.item.movableOil == null && GetNode(x,y - 1).item.movableOil == null) return true;
                        hintItems.Clear();
                        // Case 8
                        CheckHintNode(GetNode(x, y - 1), i, true);
                        CheckHintNode(GetNode(x + 1, y), i, false);
                        CheckHintNode(GetNode(x + 2, y), i, false);
                        if (hintItems.Count == 3 && !GetNode(x,y).leftBar && pieceNode.item.movableOil == null && GetNode(x,y - 1).item.movableOil == null) return true;
                        hintItems.Clear();
                        // Case 9
                        CheckHintNode(GetNode(x, y - 1), i, true);
                        CheckHintNode(GetNode(x, y + 1), i, false);
                        CheckHintNode(GetNode(x, y + 2), i, false);
                        if (hintItems.Count == 3 && !GetNode(x,y).leftBar && pieceNode.item.movableOil == null && GetNode(x,y - 1).item.movableOil == null) return true;
                        hintItems.Clear();
                        // Case 10 
                        CheckHintNode(GetNode(x, y + 1), i, true);
                        CheckHintNode(GetNode(x, y - 1), i, false);
                        CheckHintNode(GetNode(x, y - 2), i, false);
                        if (hintItems.Count == 3 && !GetNode(x,y).rightBar && pieceNode.item.movableOil == null && GetNode(x,y + 1).item.movableOil == null) return true;
                        hintItems.Clear();
                        // Case 11 
                        CheckHintNode(GetNode(x - 1, y), i, true);
                        CheckHintNode(GetNode(x + 1, y), i, false);
                        CheckHintNode(GetNode(x + 2, y), i, false);
                        if (hintItems.Count == 3 && !GetNode(x,y).topBar && pieceNode.item.movableOil == null && GetNode(x - 1,y).item.movableOil == null) return true;
                        hintItems.Clear();
                        // This unlabelled twelfth case mirrors case 11: the swap partner is on the
                        // right and the line of two extends to the left, with the bottom bar of
                        // this cell blocking it.
                        CheckHintNode(GetNode(x + 1, y), i, true);
                        CheckHintNode(GetNode(x - 1, y), i, false);
                        CheckHintNode(GetNode(x - 2, y), i, false);
                        if (hintItems.Count == 3 && !GetNode(x,y).bottomBar && pieceNode.item.movableOil == null && GetNode(x + 1,y).item.movableOil == null) return true;
                        hintItems.Clear();
                        // number1 counts matching left and right neighbours, number2 counts
                        // matching top and bottom ones; the piece itself is never added, only its
                        // neighbours.
                        int number1 = 0;
                        int number2 = 0;
                        oppositePieceNode = null;
                        // Mirror detect
                        oppositePieceNode = pieceNode.leftNeighbor();
                        if (oppositePieceNode != null && !GetNode(x,y).leftBar && oppositePieceNode.item != null && oppositePieceNode.item.Matchable() && oppositePieceNode.item.color == i && pieceNode.item.movableOil == null && oppositePieceNode.item.movableOil == null) {
                            hintItems.Add(oppositePieceNode.item);
                            number1 += 1;
                        }
                        oppositePieceNode = pieceNode.RightNeighbor();
                        if (oppositePieceNode != null && !GetNode(x,y).rightBar && oppositePieceNode.item != null && oppositePieceNode.item.Matchable() && oppositePieceNode.item.color == i && pieceNode.item.movableOil == null && oppositePieceNode.item.movableOil == null) {
                            hintItems.Add(oppositePieceNode.item);
                            number1 += 1;
                        }
                        oppositePieceNode = pieceNode.TopNeighbor();
                        if (oppositePieceNode != null && !GetNode(x,y).topBar && oppositePieceNode.item != null && oppositePieceNode.item.Matchable() && oppositePieceNode.item.color == i && pieceNode.item.movableOil == null && oppositePieceNode.item.movableOil == null) {
                            hintItems.Add(oppositePieceNode.item);
                            number2 += 1;
                        }
                        oppositePieceNode = pieceNode.BottomNeighbor();
                        if (oppositePieceNode != null && !GetNode(x,y).bottomBar && oppositePieceNode.item != null && oppositePieceNode.item.Matchable() && oppositePieceNode.item.color == i && pieceNode.item.movableOil == null && oppositePieceNode.item.movableOil == null) {
                            hintItems.Add(oppositePieceNode.item);
                            number2 += 1;
                        }
                        // With three hits one axis has two and the other has one, so number1 and
                        // number2 are never equal here. Example: left, top and bottom match, so
                        // number2 = 2 > number1 = 1, and hintItems[0] is the lone left piece,
                        // which must be movable.
                        if (hintItems.Count == 3) {
                            if (number2 > number1 && hintItems[0].node.item != null && hintItems[0].node.item.Movable())
                                return true;
                            else if (number2 < number1 && hintItems[2].node.item != null && hintItems[2].node.item.Movable())
                                return true;
                            else
                                // Clear Old
                                hintItems.Clear();
                        }
                        else if (hintItems.Count == 4) {
                            // All four neighbours match, in the order left, right, top, bottom.
                            // The first movable one is kept, and the opposite neighbour on its
                            // axis is removed. Example: left movable, so right is removed and the
                            // hint is left, top, bottom.
                            if (hintItems[0].node.item.Movable()) {
                                hintItems.RemoveAt(1);
                                return true;
                            }
                            else if (hintItems[1].node.item.Movable()) {
                                hintItems.RemoveAt(0);
                                return true;
                            }
                            else if (hintItems[2].node.item.Movable()) {
                                hintItems.RemoveAt(3);
                                return true;
                            }
                            else if (hintItems[3].node.item.Movable()) {
                                hintItems.RemoveAt(2);
                                return true;
                            }
                            else // Clear Old
                                hintItems.Clear();
                        }
                        else
                            // Clear Old
                            hintItems.Clear();
                    }
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Hints a swap of a movable rainbow breaker with the first adjacent movable, matchable item
    /// that CanSwap accepts, trying left, top, right and bottom in turn. The hint is the breaker
    /// followed by its partner.
    /// </summary>
    bool GetHintByRainbow() {
        int width = nodes.Count;
        Node node = null;
        Node oppositeNode = null;
        Node neighborNode = null;
        // y is only an index into the flat nodes list here, not a grid row.
        for (int y = 0; y < nodes.Count; y++) {
            node = nodes[y];
            if (node == null || node.item == null || !node.item.Movable() || !node.item.IsRainbowBreaker())
                continue;
            oppositeNode = node.leftNeighbor();
            // Case 1 --
            if (oppositeNode != null && oppositeNode.item != null && oppositeNode.item.Movable() && oppositeNode.item.Matchable() && CanSwap(node.item, oppositeNode.item)) {
                hintItems.Add(node.item);
                hintItems.Add(oppositeNode.item);
                return true;
            }
            neighborNode = node.TopNeighbor();
            if (neighborNode != null && neighborNode.item != null && neighborNode.item.Movable() && neighborNode.item.Matchable() && CanSwap(node.item, neighborNode.item)) {
                hintItems.Add(node.item);
                hintItems.Add(neighborNode.item);
                return true;
            }
            oppositeNode = node.RightNeighbor();
            if (oppositeNode != null && oppositeNode.item != null && oppositeNode.item.Movable() && oppositeNode.item.Matchable() && CanSwap(node.item, oppositeNode.item)) {
                hintItems.Add(node.item);
                hintItems.Add(oppositeNode.item);
                return true;
            }
            neighborNode = node.BottomNeighbor();
            if (neighborNode != null && neighborNode.item != null && neighborNode.item.Movable() && neighborNode.item.Matchable() && CanSwap(node.item, neighborNode.item)) {
                hintItems.Add(node.item);
                hintItems.Add(neighborNode.item);
                return true;
            }
        }
        // Clearing here leaves the list empty for the next hint search when no rainbow swap is
        // found.
        hintItems.Clear();
        return false;
    }
    /// <summary>
    /// Returns the first movable bomb, column or row breaker in nodes order as a one-item hint,
    /// since such a piece needs no swap partner to be suggested.
    /// </summary>
    bool GetHintByColRowBomb() {
        int width = nodes.Count;
        Node node = null;
        for (int y = 0; y < nodes.Count; y++) {
            node = nodes[y];
            // Oil on the item itself disqualifies the piece before its type is checked.
            if (node == null || node.item == null || !node.item.Movable() || node.item.movableOil != null)
                continue;
            if (node.item.IsBombBreaker() || node.item.IsColOrRowBreaker()) {
                // Oil or a lock on the node also rules the piece out, and the scan moves on to the
                // next node instead of failing.
                if (node.oil != null || node.lockScript != null)
                    continue; // There is an obstacle here!
                hintItems.Add(node.item);
                return true;
            }
        }
        hintItems.Clear();
        return false;
    }
    /// <summary>
    /// Sets inShakeAnim at the start of the hint shake; OnShakeHintComplete resets it, so the flag
    /// is true only between the two calls.
    /// </summary>
    private void OnShakeHintStart()
    {
        inShakeAnim = true;
    }
    private void OnShakeHintComplete()
    {
        inShakeAnim = false;
    }
        /// <summary>
        /// Does nothing while a breaker effect is running. Otherwise swapLock is raised before
        /// StartCoroutine, so it is already set when DestroyMatches runs its first step, because
        /// Unity runs a coroutine up to its first yield inside StartCoroutine.
        /// </summary>
        public void FindMatches() {
        if (inBreakerEffect)
            return;
        swapLock = true;
        StartCoroutine(DestroyMatches());
    }
}
