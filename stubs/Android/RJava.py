#!/usr/bin/env python3
# Part of the Android build stand-in (AndroidResources.targets): turns aapt's R.java into the C# Resource class that
# an Android project's code looks its resources up in (R.drawable.x becomes Resource.Drawable.x), in the given
# namespace. The ids are aapt's, with the package byte set as given, as an app build does when it takes in a library's
# resources, so that no two projects' ids meet.
# Usage: RJava.py <aapt -J folder> <namespace> <package byte, e.g. 0x7e> <output .cs>
import pathlib
import re
import sys

source, namespace, package, output = sys.argv[1:5]
java = next(pathlib.Path(source).rglob('R.java')).read_text()
lines = ['// Made at build time from the R.java that aapt wrote for Resources/ (see stubs/Android/RJava.py).',
         'namespace %s' % namespace, '{', '    public partial class Resource', '    {']
for name, body in re.findall(r'public static final class (\w+) \{(.*?)\n    \}', java, re.S):
    fields = re.findall(r'public static final int (\w+)=0x([0-9a-fA-F]+);', body)
    if fields:
        lines += ['        public partial class %s' % ('Attribute' if name == 'attr' else name[0].upper() + name[1:]), '        {']
        lines += ['            public const int %s = 0x%08x;' % (field, int(package, 16) << 24 | int(value, 16) & 0xffffff)
                  for field, value in fields]
        lines += ['        }']
pathlib.Path(output).write_text('\n'.join(lines + ['    }', '}']) + '\n')
