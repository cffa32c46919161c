/*
 * Pairs a project's GUID with its name as plain data.
 */
using System;

namespace BimManager.Core.Models
{
    public class ProjectInfo
    {
        public Guid ProjectGUID { get; set; }
        public string Name { get; set; }
    }
}
