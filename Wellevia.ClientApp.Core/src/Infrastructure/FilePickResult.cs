/*
 * Carries the outcome of a file pick: the picked files, a success flag and any exception.
 */
using System;
using System.Collections.Generic;

namespace Wellevia.ClientApp.Core.Infrastructure
{
    public class FilePickResult
    {
        public IList<PickedFileModel> Values { get; set; }

        public bool Succeeded { get; set; }

        public Exception Error { get; set; }
    }
}
