/*
 * Defines a behaviour-type menu for character motions, backed by a static clip list that every
 * instance shares, with lookups by name and for idle clips. Its setup adds no sub entries, so a
 * sub index is used directly on s_lstAnimationClipList.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LANROLIA
{
    public class TimelineCommandCharaMotion : TimelineCommandBase
    {
        static List<AnimationClip> s_lstAnimationClipList = new List<AnimationClip>();

        public static AnimationClip m_cSelectedAnimationClip = null;

        public static AnimationClip GetClip(string strName)
        {
            // Returns the first clip whose name matches exactly, or null when none does.
            return s_lstAnimationClipList.Find(value => value.name == strName);
        }

        public static List<AnimationClip> GetStopClips()
        {
            // Filters twice: first names containing chrmt_doll, then, among those, names
            // containing idle.
            List<AnimationClip> cDollAnimList = s_lstAnimationClipList.FindAll(value => value.name.IndexOf("chrmt_doll") >= 0);
            return cDollAnimList.FindAll(value => value.name.IndexOf("idle") >= 0);
        }

        // コマンドデータを作る
        protected override TopCommandData SetupCommandData()
        {
            return new TopCommandData()
            {
                m_strDisplayName = "キャラモーション",
                m_bBehaviour = true,

                // 前処理で作る
            };
        }

        // 一次コマンドが選択された時に呼ばれる
        protected override void SelectTopCommand()
        {
            // Choosing the top entry clears any earlier clip choice.
            m_cSelectedAnimationClip = null;
        }

        protected override void SelectSubCommand(SubCommandData cSubData, int nIndex)
        {
            // The index reads the static clip list rather than the sub list, so it must be valid
            // for s_lstAnimationClipList.
            m_cSelectedAnimationClip = s_lstAnimationClipList[nIndex];
        }
    }
}
