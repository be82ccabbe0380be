/*
 * Holds the menu data: a top command with its display name, behaviour flag and ordered sub
 * commands. Each sub command carries a name, a type and an overlap flag, plus the parent name and
 * index that InitCommand fills in.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LANROLIA
{
    // サブコマンドのデータ
    public class SubCommandData {
        public string m_strDisplayName = string.Empty;
        public int m_nIndex;
        public string m_strParentName = string.Empty;

        public ECOMMAND_TYPE m_eCommandType;

        public bool m_bOverrap;

        public SubCommandData(string strName, ECOMMAND_TYPE eType, bool bOverrap = false) {
            m_strDisplayName = strName;
            m_eCommandType = eType;
            m_bOverrap = bOverrap;
        }

        /// <summary>
        /// Copies all five fields, so a stored entry is independent of the menu's own instance.
        /// </summary>
        public SubCommandData(SubCommandData cSubCommand) {
            m_strDisplayName = cSubCommand.m_strDisplayName;
            m_eCommandType = cSubCommand.m_eCommandType;
            m_strParentName = cSubCommand.m_strParentName;
            m_bOverrap = cSubCommand.m_bOverrap;
            m_nIndex = cSubCommand.m_nIndex;
        }
    }

    // コマンドデータ
    public class TopCommandData {
        public string m_strDisplayName = string.Empty;
        /// <summary>
        /// Order matters: a sub entry's position here is the index passed to the selection hooks.
        /// </summary>
        public List<SubCommandData> m_lstSubCommandList = new List<SubCommandData>(); // サブコマンドの数
        public bool m_bBehaviour;
    }
}
